// Solrelio's jobs (S1-S8) played through the host, and the rules they rest on.
using System.Linq;
using System.Text.RegularExpressions;
using Solrelio;
using Solrelio.GameModule;
using Solrelio.MeepleModule;
using Solrelio.PlannerModule;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each fact starts a game on the seed-1 map, taps or drags screen points and reads header labels,
/// the meeple balloon, lit hexes and the SolrelioDatabaseManager lists; the last two call map
/// planning and the action index directly.
/// </summary>
public class SolrelioTests
{
	// Screen points of the seed-1 map: the start town 0,0, rocks 0,1 and 0,-1, the spring 1,-1, plains 1,0, -1,0, -1,1.
	const string Town = "375 667", Rock = "483 834", Rock2 = "267 500", Spring = "483 500", Plain = "592 667", West = "158 667", NorthWest = "267 834";
	/// <summary>
	/// Opens the first card of the list; Ok then confirms it.
	/// </summary>
	const string Card = "click Canvases/CardListView/Panel/Viewport/Content/CardShort(Clone)\nwait 1\n";
	const string Ok = "click Canvases/CardLongView/Panel/CardLong(Clone)/OKButton\nwait 2\n";
	/// <summary>
	/// Each tap gets 2.5 seconds to finish its move before the next.
	/// </summary>
	static string Tap(params string[] points) => string.Concat(points.Select(p => "tap " + p + "\nwait 2.5\n"));
	// Day 1: stone and water from the three resource tiles, then the town grows to 街 (3 stone, 2 water).
	static readonly string GrowTown = Tap(Rock, Plain, Spring, Rock2, Town) + Card + Ok + "click Canvases/DialogCanvas/MessageDialog/Button\n";

	static Host Start() { var host = Play.Start("solrelio"); host.Run("wait 2"); return host; }
	static string Label(string path) => GameObject.Find(path).GetComponent<Text>().text;
	static string Stock(string id) => Label("Canvases/HeaderCanvas/" + id + "/CountLabel");
	/// <summary>
	/// The count on the first meeple's balloon, which drops by one per move.
	/// </summary>
	static string Balloon() => Label("MEEPLE_1/BalloonCanvas(Clone)/Frame/CountLabel");
	/// <summary>
	/// The number of lit hexes in the screen dump, 6 around the start town.
	/// </summary>
	static int Lit(Host host) => Regex.Matches(host.Screen(), "HEX_LIGHTUP").Count;
	static int Score() => SolrelioDatabaseManager.i.playerDataList[0].score;

	[Fact]
	public void S1NewGameThenTheSavedGame()
	{
		// A fresh game is day 1 of 30 with 5 moves and 6 lit hexes; after one tap on Rock and a
		// restart, the saved state returns with stock 10 at 2, 4 moves left and 3 lit hexes.
		var host = Play.Start("solrelio");
		Assert.Contains("TitleLabel \"1 / 30ターン目\"", host.Run("wait 1\nshow"));
		Assert.Contains("NameLabel \"集落\"", host.Run("wait 1\nshow"));
		Assert.Equal(6, Lit(host));
		Assert.Equal("5", Balloon());
		host.Run(Tap(Rock));
		host = host.Restart();
		host.Run("wait 2");
		Assert.Equal("2", Stock("10"));
		Assert.Equal("4", Balloon());
		Assert.Equal(3, Lit(host));
	}

	[Fact]
	public void S2FiveMovesEndTheDay()
	{
		var host = Start();
		// West is a move, leaving 4; Spring is not next to West and is ignored. The next three
		// taps make four moves and the fifth starts day 2, refilling the balloon to 5.
		host.Run(Tap(West, Spring));
		Assert.Equal("4", Balloon());
		Assert.Equal(3, Lit(host));
		Assert.Contains("TitleLabel \"2 / 30ターン目\"", host.Run(Tap(NorthWest, West, NorthWest) + "tap " + West + "\nwait 1\nshow"));
		host.Run("wait 1");
		Assert.Equal("5", Balloon());
	}

	[Fact]
	public void S3HarvestOnARipeTile()
	{
		var host = Start();
		// Splits the dump at the tile's ICON and UNDER markers to read only HEX_0_1's labels; its
		// count of 2 goes into stock 10 and the tile then shows a 10 % harvest label.
		Assert.Contains("CountLabel \"2\"", host.Run("show").Split("HEX_0_1_ICON")[1].Split("HEX_0_1_UNDER")[0]);
		var tile = host.Run(Tap(Rock) + "show").Split("HEX_0_1_ICON")[1].Split("HEX_0_1_UNDER")[0];
		Assert.Equal("2", Stock("10"));
		Assert.Contains("HarvestCountLabel \"10 %\"", tile);
		Assert.DoesNotContain("CountLabel \"2\"", tile);
	}

	[Fact]
	public void ACardYouCannotAffordDoesNothing()
	{
		var host = Start();
		// Rock then Town gives stock 10 only 2, short of the growth cost, so the card opens no
		// long view and the town and stock stay as they were.
		var screen = host.Run(Tap(Rock, Town) + Card + "show");
		Assert.Contains("TitleLabel \"街に発展\"", screen);
		Assert.DoesNotContain("CardLong(Clone)", screen);
		Assert.Contains("NameLabel \"集落\"", screen);
		Assert.Equal("2", Stock("10"));
	}

	[Fact]
	public void S4RoadBesideTheTown()
	{
		var host = Start();
		// The road on Plain takes one of stock 10, 2 to 1, and two moves leave 3; the card list
		// closes and the road survives a restart.
		var screen = host.Run(Tap(Rock, Plain) + Card + Ok + "show");
		Assert.Contains("HEX_1_0_COVER [010101]", screen);
		Assert.DoesNotContain("CardShort(Clone)", screen);
		Assert.Equal("1", Stock("10"));
		Assert.Equal("3", Balloon());
		Assert.Equal(6, Lit(host));
		host = host.Restart();
		Assert.Contains("HEX_1_0_COVER [010101]", host.Run("wait 2\nshow"));
		Assert.Equal("1", Stock("10"));
	}

	[Fact]
	public void S5TownGrowsWithMaterials()
	{
		var host = Start();
		// The stock left after paying the 3 and 2 is 1 and 0, and the town gives a score of 5; it
		// becomes level 1 owned by player 1, and the 3 nature tiles at near_town_level 1 are owned
		// by player 1 alone.
		var screen = host.Run(Tap(Rock, Plain, Spring, Rock2, Town) + Card + Ok + "show");
		Assert.Contains("MessageLabel \"集落は街に発展した！\"", screen);
		Assert.Contains("HEX_0_0_COVER [town01]", screen);
		Assert.Equal(("1", "0", 5), (Stock("10"), Stock("20"), Score()));
		var db = SolrelioDatabaseManager.i;
		var town = (HexTownData)db.hexDetailDataList.Find(a => a.hex_detail_id == db.hexAbstractDataList.Find(h => h.x == 0 && h.y == 0).hex_detail_id);
		Assert.Equal((1, 1), (town.owner_player_id, town.town_level));
		var near = db.hexDetailDataList.OfType<HexNatureData>().Where(a => a.near_town_level == 1).ToList();
		Assert.Equal(3, near.Count);
		Assert.All(near, a => Assert.Equal(new[] { 1 }, a.owner_player_ids));
	}

	[Fact]
	public void S6DevelopAnOwnedTile()
	{
		var host = Start();
		host.Run(GrowTown + Tap(West, NorthWest, West, NorthWest, West, Rock2, Spring));
		var screen = host.Run(Card + Ok + "show");
		Assert.Contains("HEX_1_-1_COVER [well]", screen);
		Assert.Contains("NameLabel \"井戸\"", screen);
		// The well raises the score by 3, from the town's 5 to 8.
		Assert.Equal(("2", "0", 8), (Stock("10"), Stock("20"), Score()));
		Assert.Equal("3", Balloon());
		// Two more taps on the same tiles bring up no card list.
		Assert.DoesNotContain("CardListView\n    Panel", host.Run(Tap(Rock2, Spring) + "show"));
	}

	[Fact]
	public void S7HoldShowsOptionsAndTheCameraMoves()
	{
		var host = Start();
		// Holding the town shows its card option without a move, so the balloon stays at 5.
		var screen = host.Run("hold " + Town + "\nshow");
		Assert.Contains("TitleLabel \"街に発展\"", screen);
		Assert.Contains("HEX_0_0 @375,667", screen);
		Assert.Equal("5", Balloon());
		// A 100-point drag moves the town from 375 to 475, one zoom step moves it to 482, and
		// twenty more zooms keep the camera size above zero.
		Assert.Contains("HEX_0_0 @475,667", host.Run("drag 483 667 583 667\nshow"));
		Assert.Contains("HEX_0_0 @482,667", host.Run("zoom 1\nshow"));
		host.Run(string.Concat(Enumerable.Repeat("zoom 1\n", 20)));
		Assert.True(Camera.main.orthographicSize > 0);
	}

	[Fact]
	public void S8GameEndAndRetry()
	{
		var host = Start();
		host.Run(GrowTown);
		// GrowTown's 5 taps plus these 145 make 150 moves, 30 days of 5, which ends the game with
		// the town's score of 5 as a new high.
		for (int i = 0; i < 145; i++) host.Run(Tap(i % 2 == 0 ? West : NorthWest));
		var screen = host.Run("show");
		Assert.Contains("ScoreLabel \"5\"", screen);
		Assert.Contains("ScoreHighLabel \"New high score!\"", screen);
		// Retry returns to day 1 with the end view gone.
		screen = host.Run("click Canvases/GameEndCanvas/Panel/RetryButton\nwait 1\nshow");
		Assert.Contains("TitleLabel \"1 / 30ターン目\"", screen);
		Assert.DoesNotContain("ScoreLabel", screen);
		Assert.Equal((1, 0, 0), (SolrelioDatabaseManager.i.gameData.day, SolrelioDatabaseManager.i.userData.scoreHigh, Score()));
	}

	[Fact]
	public void MapPlanMakesAMazeOf61HexesAroundTheStartTown()
	{
		var plan = MapPlanner.makeMapPlan(1);
		var hexes = MapLoggic.makeHexAbstractDataList(plan);
		// The same seed before makeItemList and before makeHexDataListMaze makes both draw the
		// same random sequence, so the listed passages are those of the maze laid out.
		UnityEngine.Random.InitState(5);
		var passages = MazeLoggic.makeItemList(hexes).Where(a => a.type == 1).ToList();
		UnityEngine.Random.InitState(5);
		hexes = MapLoggic.makeHexDataListMaze(hexes, plan);
		// 61 hexes in all, and every passage item of type 1 lands on a PLAIN hex.
		Assert.Equal(61, hexes.Count);
		Assert.NotEmpty(passages);
		Assert.All(passages, p => Assert.Equal(HexType.PLAIN, hexes.Find(h => h.x == p.x && h.y == p.y).hex_type));
		var details = MapLoggic.makeHexDetailDataListMaze(hexes, plan);
		var open = hexes.Where(h => h.open_status == HexOpenStatus.OPEN).ToList();
		// Seven hexes are open: the town at 0,0 and three plains among them; the first three
		// nature details are two FACTORY and one WATER.
		Assert.Equal(7, open.Count);
		Assert.Equal(HexType.TOWN, open.Single(h => h.x == 0 && h.y == 0).hex_type);
		Assert.Equal(3, open.Count(h => h.hex_type == HexType.PLAIN));
		Assert.Equal(new[] { NatureType.FACTORY, NatureType.FACTORY, NatureType.WATER }, details.OfType<HexNatureData>().Take(3).Select(a => a.nature_type));
		Assert.DoesNotContain(hexes, h => h.hex_type == HexType.NONE);
		Assert.All(hexes.Where(h => h.hex_type != HexType.PLAIN), h => Assert.Single(details, d => d.hex_detail_id == h.hex_detail_id));
		Assert.Contains(details, d => d is HexMonumentData);
		Assert.True(details.OfType<HexTownData>().Count() > 1);
		// With 3 and 4 players the open hexes grow by 7 per player, 21 and 28.
		foreach (var players in new[] { 3, 4 })
		{
			plan = MapPlanner.makeMapPlan(players);
			hexes = MapLoggic.makeHexAbstractDataList(plan);
			MapLoggic.makeHexDetailDataList(hexes, plan);
			Assert.Equal(players * 7, hexes.Count(h => h.open_status == HexOpenStatus.OPEN));
		}
	}

	[Fact]
	public void TheDayActionIndexCountsTheTurnPlayerOnly()
	{
		var meeples = Enumerable.Range(1, 3).Select(i => new GameObject("MEEPLE_" + i).AddComponent<Meeple>()).ToList();
		meeples.ForEach(m => m.playerData = new PlayerData { order_index = meeples.IndexOf(m) + 1, action_count = 5 });
		// The results fit turn_index × 5 + action_index: 0 × 5 + 2 = 2 and 1 × 5 + 2 = 7.
		Assert.Equal(2, MeepleLoggic.getDayActionIndex(meeples, new GameData { turn_index = 0, action_index = 2 }));
		Assert.Equal(7, MeepleLoggic.getDayActionIndex(meeples, new GameData { turn_index = 1, action_index = 2 }));
	}
}
