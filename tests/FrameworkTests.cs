// The framework (src/Tack) as the first commit's callers use it.
using System.Text.Json;
using Lanlemex;
using Lanlemex.UnitModule;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Cell = System.ValueTuple<int, int, Lanlemex.NatureType>;

public class FrameworkTests
{
	[Fact]
	public void ATapRotatesAPieceAHoldDragsItAndTheRefusedDropIsShownAsDebugText()
	{
		var host = LanlemexRuleTests.Game(NatureType.NONE, new Cell[0], new Cell[] { (0, 0, NatureType.RED), (1, 0, NatureType.BLUE) });
		var unit = Object.FindObjectOfType<UnitManager>().units[0].GetComponent<Unit>();
		var debug = GameObject.Find("Canvases/MainCanvas/DebugText").GetComponent<Text>();
		var at = Camera.main.WorldToScreenPoint(unit.transform.position);
		host.Run($"tap {(int)at.x} {(int)at.y}");
		Assert.Equal((1, ""), (unit.unitData.rotate_count, debug.text));
		host.Run($"hold {(int)at.x} {(int)at.y}");
		Assert.Equal((1, "No CanSetMap"), (unit.unitData.rotate_count, debug.text));
	}

	[Fact]
	public void TheGameAndPurchaseSavesAreReadBackByANewDatabaseManagerAfterARestart()
	{
		var host = LanlemexRuleTests.Game(NatureType.NONE, new[] { (0, 1, NatureType.RED) }, new Cell[] { (0, 0, NatureType.RED), (1, 0, NatureType.BLUE) });
		LanlemexRuleTests.Drop(host, 0, 0, 0);
		host.Run("wait 1");
		PurchaseLogic.log("app.flow.favo.purchase.3");
		var before = DatabaseManager.i;
		var saved = Saved();
		host.Restart().Run("wait 1");
		Assert.NotSame(before, DatabaseManager.i);
		Assert.Equal(saved, Saved());
	}

	static string Saved()
	{
		var d = DatabaseManager.i;
		return JsonSerializer.Serialize(new object[] { d.gameData, d.userData, d.playerDataList, d.levelDataList, d.hexDataList, d.materialPlayerDataList, d.unitDataList, d.deckData, d.purchaseHistoryList }, new JsonSerializerOptions { IncludeFields = true });
	}
}
