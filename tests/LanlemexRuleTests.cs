// The rules that Lanlemex's jobs rest on, through the first commit's own code.
using Lanlemex;
using Xunit;

public class LanlemexRuleTests
{
	[Fact]
	public void EndOfGameCoinsAndRank()
	{
		Assert.Equal(4000 / 200 + 15 + 500, ScoreLogic.scoreToCoin(4000, 1));
		Assert.Equal(1000, ScoreLogic.scoreToCoin(1000000, 6));
		Assert.Equal("C", ScoreLogic.getRank(0));
		Assert.Equal("B+", ScoreLogic.getRank(1649));
		Assert.Equal("E", ScoreLogic.getRank(-1));
	}
}
