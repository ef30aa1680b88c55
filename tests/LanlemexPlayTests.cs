// Lanlemex played the host's way past a finished tutorial (L2, L4, L5, L7, L8, L9): pieces dragged from the tray
// by their screen points, buttons clicked; boards and trays laid out in the save folder.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Lanlemex;
using Lanlemex.GameModule;
using Lanlemex.UnitModule;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class LanlemexPlayTests
{
	const string Revival = "click Canvases/RevivalRewardCanvas/Wrapper/Window/", Result = "click Canvases/MainCanvas/ResultView/ButtonContainer/";

	/// <summary>A save folder with the policy agreed, the tutorial and its combo dialog done, and the given keys (key, JSON).</summary>
	static Host Start(params string[][] keys)
	{
		var saves = Play.Saves(keys.SelectMany(a => a).Concat(new[] { "IS_AGREED_POLICY", "true", "FAVO_PermanentTutorialData", "{\"begginer\":true,\"combo\":true}" }).ToArray());
		var host = Play.Start("lanlemex", saves);
		host.Run("wait 2");
		return host;
	}

	static string Cell(int x, int y, int colour) => $"{{\"x\":{x},\"y\":{y},\"hexType\":{Math.Sign(colour)},\"natureType\":{colour}}}";

	/// <summary>The 37 cells, the given ones (x, y, colour 1-3 ...) filled; full: every cell filled, no two alike side by side.</summary>
	static string[] Board(bool full, params int[] xyc) => new[] { "FAVO_HexData", "[" + string.Join(",",
		from x in Enumerable.Range(-3, 7) from y in Enumerable.Range(-3, 7) where Math.Abs(x + y) <= 3
		let i = Enumerable.Range(0, xyc.Length / 3).FirstOrDefault(k => xyc[3 * k] == x && xyc[3 * k + 1] == y, -1)
		select Cell(x, y, i >= 0 ? xyc[3 * i + 2] : full ? 1 + (x - y + 9) % 3 : 0)) + "]" };

	/// <summary>The tray: one piece a string of cells (x, y, colour ...) in its slot.</summary>
	static string[] Tray(params int[][] pieces) => new[] { "FAVO_UnitData", "[" + string.Join(",", pieces.Select((p, slot) =>
		"{\"status\":0,\"index\":" + slot + ",\"hexList\":[" + string.Join(",", Enumerable.Range(0, p.Length / 3).Select(k => Cell(p[3 * k], p[3 * k + 1], p[3 * k + 2]))) + "]}")) + "]" };

	static Transform Piece(int slot) => Object.FindObjectOfType<UnitManager>().units[slot].transform;

	static string Point(Vector2 world) => FormattableString.Invariant($"{Camera.main.WorldToScreenPoint(world).x:0} {Camera.main.WorldToScreenPoint(world).y:0}");

	/// <summary>Drags the piece in the slot so that its first cell lands on map cell (x, y). The piece is held 3 units above
	/// the finger plus 30% of the way dragged (Unit._unitMove), so the finger aims lower.</summary>
	static string Drag(int slot, int x, int y)
	{
		var piece = Piece(slot);
		var first = piece.GetComponent<Unit>().hexObjectList[0].transform;
		var to = HexLogic.toWorldPosition(new Vector2(x, y)) - (Vector2)(first.position - piece.position) / piece.localScale.x;
		return "drag " + Point(piece.position) + " " + Point(new Vector2(to.x, 0.7f * to.y - 3 + 0.3f * piece.position.y));
	}

	static int Score => DatabaseManager.i.playerDataList[0].score;
	static HexAbstractData[] Filled => DatabaseManager.i.hexDataList.Where(a => a.hexType != HexType.NONE).ToArray();

	[Fact]
	public void ANewGameShowsTheBoardTrayGaugesScoresAndPoints()
	{
		var screen = Start().Screen();
		Assert.Equal(37, Regex.Matches(screen, @"\n  HEX_-?\d_-?\d_ @\d+,\d+\n").Count);
		Assert.Equal(3, Regex.Matches(screen, @"\nUNIT @\d+,\d+\n").Count);
		Assert.Equal(3, Regex.Matches(screen, "LevelLabel \"1\"\n *HaveCountLabel \"0 / 10\"").Count);
		Assert.Matches("ScoreLabel \"0\"\n *BestScoreLabel \"0\"", screen);
		Assert.Contains("PointLabel \"100\"", screen);
		var deck = UnitDeck.getDeck().natureList;
		Assert.Contains(Enumerable.Range(1, deck.Count - 1), i => deck[i] == deck[i - 1]);
		screen = Play.Start("lanlemex", Play.Saves("IS_AGREED_POLICY", "true")).Run("wait 3\nshow");
		Assert.Contains("TutorialCanvas(Clone)\n  Helper", screen);
		Assert.Equal(37, Regex.Matches(screen, @"\n  HEX_-?\d_-?\d_ @").Count);
	}

	[Fact]
	public void ATurnPlacesThePieceHarvestsChainsAndRefillsTheTray()
	{
		var host = Start(Board(false, 0, 0, 1, 1, 0, 1), Tray(new[] { 0, 0, 1, 1, 0, 1 }, new[] { 0, 0, 2, 0, 1, 2 }, new[] { 0, 0, 3 }));
		host.Run("tap " + Point(Piece(1).position) + "\nwait 1");
		Assert.Equal((0, 1), (DatabaseManager.i.unitDataList[1].hexList[0].x, DatabaseManager.i.unitDataList[1].hexList[0].y));
		var start = Piece(0).position;
		host.Run(Drag(0, 0, 0) + "\nwait 1");
		Assert.True(Vector3.Distance(start, Piece(0).position) < 0.01f);
		Assert.Equal(2, Filled.Length);
		var screen = host.Run(Drag(0, 0, 1) + "\nwait 0.5\nshow");
		Assert.Contains("ComboCanvas(Clone)\n  Label \"×", screen);
		Assert.True(GameObject.Find("ComboCanvas(Clone)/Label").transform.localScale.x > 0.5f);
		screen = host.Run("wait 2\nshow");
		Assert.True(Score > 0);
		Assert.Matches($"ScoreLabel \"{Score}\"\n *BestScoreLabel \"{Score}\"", screen);
		Assert.Contains($"HaveCountLabel \"{DatabaseManager.i.materialPlayerDataList.First(a => a.material_master_id == "40").amount} / 10\"", screen);
		Assert.Equal(new[] { (0, 0), (0, 1), (1, 0), (1, 1) }, Filled.Select(a => (a.x, a.y)).OrderBy(a => a));
		Assert.Equal(3, Regex.Matches(screen, @"\nUNIT @").Count);
		Assert.IsType<ActionableState>(GameStateManager.i.state);
	}

	[Fact]
	public void AFullGaugeLevelsUpAndItsBuildingMergesTheColourGroup()
	{
		var host = Start(Board(false, 0, 0, 1, 1, 0, 1, 3, -3, 1), Tray(new[] { 0, 0, 1, 1, 0, 1 }, new[] { 0, 0, 2 }, new[] { 0, 0, 3 }),
			new[] { "FAVO_MaterialPlayerData", "[{\"player_id\":1,\"material_master_id\":\"40\",\"amount\":9}]" });
		var screen = host.Run(Drag(0, 0, 1) + "\nwait 3\nshow");
		Assert.Contains("LevelLabel \"2\"", screen);
		Assert.NotNull(Piece(0).GetComponent<Unit>().unitData.develop_id);
		screen = host.Run(Drag(0, -1, 1) + "\nwait 3\nshow");
		var reds = Filled.Where(a => a.natureType == NatureType.RED).OrderBy(a => a.x).ToArray();
		Assert.Equal(new[] { (-1, 1), (3, -3) }, reds.Select(a => (a.x, a.y)));
		Assert.Contains("HEX_0_0__GROUND [blank01]", screen);
		Assert.DoesNotMatch("\nDUMMY", screen);
		Assert.IsType<ActionableState>(GameStateManager.i.state);
	}

	[Fact]
	public void NoFittingPieceOffersAFreeRevivalThatForcesALevelUpOfEachColour()
	{
		var host = Start(Board(true));
		Assert.Contains("PriceLabel \"0\"", host.Run("wait 3\nshow"));
		host.Run(Revival + "OKButton\nwait 9");
		Assert.IsType<ActionableState>(GameStateManager.i.state);
		Assert.Equal(3, Filled.Length);
		Assert.All(Filled, a => Assert.NotNull(a.develop_id));
		Assert.All(DatabaseManager.i.levelDataList, a => Assert.Equal(2, a.level));
		Assert.Equal(1, DatabaseManager.i.userData.revival_count_free);
	}

	[Fact]
	public void ARevivalSkipsAColourWithNoTileOnTheBoard()
	{
		var host = Start(Board(true, (from x in Enumerable.Range(-3, 7) from y in Enumerable.Range(-3, 7) from v in new[] { x, y, 1 + (x & 1) * 2 } select v).ToArray()));
		host.Run("wait 3\n" + Revival + "OKButton\nwait 9");
		Assert.IsType<ActionableState>(GameStateManager.i.state);
		Assert.Equal(new[] { NatureType.RED, NatureType.BLUE }, Filled.Select(a => a.natureType).OrderBy(a => a));
	}

	[Fact]
	public void RevivalsAreFreeThreeTimesThenCostPoints()
	{
		var host = Start(Board(true), new[] { "FAVO_PermanentUserData", "{\"revival_count_free\":3}", "FAVO_PermanentPointData", "{\"point\":1000}" });
		Assert.Contains("PriceLabel \"300\"", host.Run("wait 3\nshow"));
		host.Run(Revival + "OKButton\nwait 1");
		Assert.Equal(700, Object.FindObjectOfType<PointModel>().getPoint());
		Assert.IsType<LevelupForceState>(GameStateManager.i.state);
	}

	[Fact]
	public void AnOfferTappedWhileItOpensChargesOnceAndRevives()
	{
		var host = Start(Board(true), new[] { "FAVO_PermanentUserData", "{\"revival_count_free\":3}", "FAVO_PermanentPointData", "{\"point\":1000}" });
		for (int i = 0; i < 50 && GameObject.Find("Canvases/RevivalRewardCanvas/Wrapper") == null; i++) host.Run("wait 0.1");
		host.Run(Revival + "OKButton\nwait 1\n" + Revival + "OKButton\nwait 1");
		Assert.Equal(700, Object.FindObjectOfType<PointModel>().getPoint());
		Assert.IsType<LevelupForceState>(GameStateManager.i.state);
	}

	[Fact]
	public void TheOffersCountdownOrCloseEndsTheGameWithTheResult()
	{
		var scores = new[] { "FAVO_PlayerData", "[{\"player_id\":1,\"score\":1649}]", "FAVO_PermanentUserData", "{\"best_score\":2000}" };
		var screen = Start(Board(true), scores).Run("wait 11\nshow");
		Assert.Matches("RankLabel \"B\\+\"\n *ScoreLabel \"Score: 1649\"\n *BestLabel \"Best: 2000\"", screen);
		Assert.Contains("[leaderboard] report best_score 2000\n", screen);
		screen = Start(Board(true)).Run("wait 3\n" + Revival + "CloseButton\nwait 3\nshow");
		Assert.Contains("ScoreLabel \"Score: 0\"", screen);
	}

	[Fact]
	public void ResultButtonsShareReviewAndRetryANewGame()
	{
		var host = Start(Board(true), new[] { "FAVO_PlayerData", "[{\"player_id\":1,\"score\":500}]", "FAVO_PermanentUserData", "{\"best_score\":500}" });
		var output = host.Run("wait 3\n" + Revival + "CloseButton\nwait 7\n" + Result + "ShareButton\n" + Result + "ReviewButton\nwait 1");
		var share = Regex.Match(output, @"\[share\] ([^|]*) \| [^|]* \| (.*)\n");
		Assert.Contains("[Score] 500", share.Groups[1].Value);
		Assert.True(File.Exists(share.Groups[2].Value));
		Assert.Contains("OpenURL: market://details?id=" + Define.AN_APP_ID + "\n", output);
		var screen = host.Run(Result + "RetryButton\nwait 1\nclick Canvases/GiftCanvas/Wrapper/Window/CollectButton\nwait 5\nshow");
		Assert.IsType<ActionableState>(GameStateManager.i.state);
		Assert.Equal((0, 0), (Score, Filled.Length));
		Assert.Matches("ScoreLabel \"0\"\n *BestScoreLabel \"500\"", screen);
		Assert.Contains($"PointLabel \"{100 + ScoreLogic.scoreToCoin(500, 1)}\"", screen);
	}

	[Fact]
	public void QuittingContinuesTheSavedGameARevivalIncluded()
	{
		var host = Start(Board(false, 0, 0, 1), Tray(new[] { 0, 0, 2, 1, 0, 3 }, new[] { 0, 0, 2 }, new[] { 0, 0, 3 }));
		host.Run(Drag(0, 0, 1) + "\nwait 2");
		var saved = (Filled.Length, DatabaseManager.i.gameData.turn, DatabaseManager.i.unitDataList.Count);
		host = host.Restart();
		host.Run("wait 2");
		Assert.Equal((3, 1, 3), saved);
		Assert.Equal(saved, (Filled.Length, DatabaseManager.i.gameData.turn, DatabaseManager.i.unitDataList.Count));
		host = Start(Board(true));
		host.Run("wait 3\n" + Revival + "OKButton\nwait 0.2");
		host = host.Restart();
		host.Run("wait 9");
		Assert.IsType<ActionableState>(GameStateManager.i.state);
		Assert.Equal(3, Filled.Length);
	}
}
