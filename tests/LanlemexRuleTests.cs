// The rules that Lanlemex's jobs rest on, through the first commit's own code.
using System;
using System.IO;
using System.Linq;
using Lanlemex;
using Lanlemex.UnitModule;
using UnityEngine;
using Xunit;
using Cell = System.ValueTuple<int, int, Lanlemex.NatureType>;

/// <summary>
/// Each fact builds a save folder with Game, lets the game load it, then drops tray pieces with
/// Drop and reads the live DatabaseManager lists.
/// </summary>
public class LanlemexRuleTests
{
	/// <summary>
	/// O is an empty cell: Set turns it into HexType.NONE, while R and B become NATURE cells.
	/// </summary>
	const NatureType O = NatureType.NONE, R = NatureType.RED, B = NatureType.BLUE;

	/// <summary>A saved game after the tutorial and its combo dialog: the map filled with fill, then these cells; the tray pieces as cell offsets.</summary>
	internal static Host Game(NatureType fill, Cell[] board, params Cell[][] tray)
	{
		var saves = Play.NewSaves();
		// Set before any SaveWrapper write below, so every key lands in the fresh folder that
		// Play.Start is then given.
		Application.persistentDataPath = saves;
		SaveWrapper.setBool(KeyDefine.IS_AGREED_POLICY, true);
		SaveWrapper.setData("FAVO_PermanentTutorialData", new PermanentTutorialData { begginer = true, combo = true });
		var map = MapLogic.makeHexAbstractDataList();
		foreach (var h in map) Set(h, fill);
		// Each listed cell overwrites the fill by matching x and y; a coordinate not on the
		// generated map makes Find return null and Set throw.
		foreach (var c in board) Set(map.Find(a => a.x == c.Item1 && a.y == c.Item2), c.Item3);
		SaveWrapper.setList("FAVO_HexData", map);
		SaveWrapper.setList("FAVO_UnitData", tray.Select((p, i) => new UnitData { index = i, hexList = p.Select(c => Set(new HexAbstractData { x = c.Item1, y = c.Item2 }, c.Item3)).ToList() }).ToList());
		var host = Play.Start("lanlemex", saves);
		// One second for the game to load the save before the caller reads it.
		host.Run("wait 1");
		return host;
	}

	static HexAbstractData Set(HexAbstractData h, NatureType n)
	{
		h.hexType = n == O ? HexType.NONE : HexType.NATURE;
		h.natureType = n;
		return h;
	}

	/// <summary>Lets go of tray piece slot with its first cell over map cell (x, y), as a drop there does.</summary>
	internal static void Drop(Host host, int slot, int x, int y)
	{
		var unit = UnityEngine.Object.FindObjectOfType<UnitManager>().units[slot].GetComponent<Unit>();
		// Back to full size so the piece's cells are spaced like map cells once the first one is
		// aligned.
		unit.transform.localScale = Vector3.one;
		// Shifts the whole piece by the gap between the target cell and its first cell, so cell 0
		// lands on (x, y) and the rest keep their offsets.
		unit.transform.position += (Vector3)HexLogic.toWorldPosition(new Vector2(x, y)) - unit.hexObjectList[0].transform.position;
		unit.setUnit();
		host.Run("wait 0.4");
	}

	static HexAbstractData At(int x, int y) => DatabaseManager.i.hexDataList.Find(a => a.x == x && a.y == y);
	/// <summary>
	/// Adds up every entry with that id, so an id never earned reads 0.
	/// </summary>
	static int Material(string id) => DatabaseManager.i.materialPlayerDataList.Where(a => a.material_master_id == id).Sum(a => a.amount);

	/// <summary>
	/// The pair is two cells side by side in x; with every other cell red, the empty (0,0)-(1,0)
	/// holds it, while the vertical gap (0,0)-(0,1) leaves no place and ends the game.
	/// </summary>
	[Fact]
	public void APieceFitsOnlyOnEmptyCellsOfItsShape()
	{
		Cell[] pair = { (0, 0, R), (1, 0, B) };
		Game(R, new[] { (0, 0, O), (1, 0, O) }, pair, pair, pair);
		Assert.Equal(0, DatabaseManager.i.gameData.game_over_count);
		Game(R, new[] { (0, 0, O), (0, 1, O) }, pair, pair, pair);
		Assert.Equal(1, DatabaseManager.i.gameData.game_over_count);
	}

	/// <summary>
	/// Dropping at (0,0) joins red (0,0) to (0,1) and (0,2), and blue (1,0) to (1,-1); (3,0)
	/// touches neither. Red gives 3 tiles + 1 plus = 4 and blue 2; the ×2 combo makes 8 and 4,
	/// which the first two ids receive, and 12 as the score.
	/// </summary>
	[Fact]
	public void AChainHarvestsEachTileAndItsPlusTimesTheComboIntoMaterialAndScore()
	{
		var host = Game(O, new[] { (0, 1, R), (0, 2, R), (1, -1, B), (3, 0, R) }, new Cell[] { (0, 0, R), (1, 0, B) });
		At(0, 2).mergePlus = 1;
		Drop(host, 0, 0, 0);
		Assert.Contains("\"×2\"", host.Screen());
		Assert.Equal((8, 4, 0), (Material("40"), Material("10"), Material("30")));
		Assert.Equal(12, DatabaseManager.i.userData.best_score);
		Assert.Contains(" ScoreLabel \"12\"", host.Run("wait 2\nshow"));
	}

	/// <summary>
	/// Red is now 2 tiles + 2 plus = 4 and blue 2, so ×2 gives 8 and 4; from 9 each, 17 and 13 less
	/// 10 apiece leave 7 and 3.
	/// </summary>
	[Fact]
	public void FullGaugesPayTheirCostForALevelAndABuildingAbsorbsItsGroupWithItsPlus()
	{
		var host = Game(O, new[] { (0, 1, R), (1, -1, B) }, new Cell[] { (0, 0, R), (1, 0, B) });
		DatabaseManager.i.materialPlayerDataList.ForEach(a => a.amount = 9);
		At(0, 1).mergePlus = 2;
		Drop(host, 0, 0, 0);
		host.Run("wait 3");
		Assert.Equal((7, 3), (Material("40"), Material("10")));
		Assert.All(DatabaseManager.i.levelDataList.Where(a => a.natureType != NatureType.GREEN), a => Assert.Equal(2, a.level));
		Assert.Equal(new[] { "red_1", "blue_1" }, DatabaseManager.i.unitDataList.Select(a => a.develop_id).Where(a => a != null));
		Drop(host, 0, 1, 1);
		host.Run("wait 1");
		Assert.Equal((HexType.NONE, HexType.NONE), (At(0, 0).hexType, At(0, 1).hexType));
		// The 4 is the absorbed red pair's 2 tiles plus the 2 plus set on (0,1).
		Assert.Equal(("red_1", 4), (At(1, 1).develop_id, At(1, 1).mergePlus));
	}

	[Fact]
	public void RevivalIsFreeThenCostsGemsThenEnds()
	{
		// A fresh user, so the revival count starts at zero; the fourth value, -1, marks that no
		// revival is left.
		Engine.Reset();
		DatabaseManager.i.userData = new PermanentUserData();
		Assert.Equal(new[] { 0, 600, 1200, -1 }, new[] { 0, 1, 2, 3 }.Select(RevivalLogic.getRevivalGem));
	}

	[Fact]
	public void EndOfGameCoinsAndRank()
	{
		// 4000 / 200 + 15 + 500 = 20 + 15 + 500 = 535.
		Assert.Equal(4000 / 200 + 15 + 500, ScoreLogic.scoreToCoin(4000, 1));
		Assert.Equal(1000, ScoreLogic.scoreToCoin(1000000, 6));
		Assert.Equal("C", ScoreLogic.getRank(0));
		Assert.Equal("B+", ScoreLogic.getRank(1649));
		Assert.Equal("E", ScoreLogic.getRank(-1));
	}
}
