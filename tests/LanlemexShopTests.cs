// Lanlemex's points, trash, shop, ads and gifts (L6, L12, L13, L16, L8's gift), played past a finished tutorial.
using System;
using System.IO;
using System.Linq;
using Lanlemex;
using Lanlemex.UIModule;
using ObroLin;
using UnityEngine;
using System.Text.RegularExpressions;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// Each fact starts the game from a written save folder, drives it with click and wait commands and
/// reads points from the live PointModel.
/// </summary>
public class LanlemexShopTests
{
	/// <summary>
	/// Each prefix ends in a slash, so appending a child name gives a full click path.
	/// </summary>
	const string Footer = "click Canvases/MainCanvas/Footer/", Shop = "click Canvases/PurchaseCanvas/Wrapper/Window/",
		Gift = "click Canvases/GiftCanvas/Wrapper/Window/", Revival = "click Canvases/RevivalRewardCanvas/Wrapper/Window/";

	/// <summary>A save folder with the policy agreed, the tutorial done, and the given saved keys (key, JSON).</summary>
	static Host Start(params string[] keyJson)
	{
		// keyJson alternates key and JSON value; the caller's pairs come first, then the policy
		// and tutorial pairs.
		var saves = Play.Saves(keyJson.Concat(new[] { "IS_AGREED_POLICY", "true", "FAVO_PermanentTutorialData", "{\"begginer\":true}" }).ToArray());
		var host = Play.Start("lanlemex", saves);
		host.Run("wait 2");
		return host;
	}

	/// <summary>A full board: no piece fits, the game is over at once.</summary>
	static readonly string[] FullBoard = { "FAVO_HexData", "[" + string.Join(",",
		from x in Enumerable.Range(-3, 7) from y in Enumerable.Range(-3, 7) where Math.Abs(x + y) <= 3
		select $"{{\"x\":{x},\"y\":{y},\"hexType\":1,\"natureType\":{1 + (x - y + 9) % 3}}}") + "]" };

	/// <summary>Game over on a full board, the revival given up: the result view.</summary>
	static Host GameOver(params string[] keyJson)
	{
		// FullBoard covers the 37 cells with |x + y| <= 3; natureType 1 + (x - y + 9) % 3 stays in
		// 1..3, the +9 keeping the operand non-negative, and touching cells differ by 1 or 2 in x
		// - y, so no two of them share a nature: (0,0) gets 1, (1,0) gets 2.
		var host = Start(FullBoard.Concat(keyJson).ToArray());
		// Closing the revival canvas gives up the revival, and the 6-second wait lets the result
		// view appear.
		host.Run("wait 2\n" + Revival + "CloseButton\nwait 6");
		return host;
	}

	/// <summary>
	/// Reads the live model on each use, so it reflects every change since the last read.
	/// </summary>
	static int Points => UnityEngine.Object.FindObjectOfType<PointModel>().getPoint();

	/// <summary>
	/// The first trash takes all 100 starting points and replaces every piece, and the price label
	/// then shows 200; with 0 points left, the second press leaves the pieces as they were.
	/// </summary>
	[Fact]
	public void TrashPaysPointsAndDealsNewPieces()
	{
		var host = Start();
		var pieces = DatabaseManager.i.unitDataList.ToList();
		host.Run(Footer + "TrashButton\nwait 1");
		Assert.Equal(0, Points);
		Assert.Empty(DatabaseManager.i.unitDataList.Intersect(pieces));
		Assert.Contains("CostLabel \"200\"", host.Screen());
		pieces = DatabaseManager.i.unitDataList.ToList();
		host.Run(Footer + "TrashButton\nwait 1");
		Assert.Equal(pieces, DatabaseManager.i.unitDataList);
	}

	[Fact]
	public void TrashPriceDoublesForFiveUses()
	{
		Start("FAVO_PermanentPointData", "{\"point\":10000}").Run(string.Concat(Enumerable.Repeat(Footer + "TrashButton\nwait 1\n", 6)));
		// Five presses cost 100, 200, 400, 800 and 1600, 3100 in all, leaving 6900; the sixth
		// press takes nothing more.
		Assert.Equal(10000 - 100 - 200 - 400 - 800 - 1600, Points);
	}

	[Fact]
	public void PointsAreSavedAndFollowedByTheFooter()
	{
		var host = Start();
		UnityEngine.Object.FindObjectOfType<PointModel>().attachPoint(50);
		// 100 + 50 = 150 held, so taking 151 throws; taking 30 leaves 120, which the footer shows
		// and which survives a restart.
		Assert.Throws<UnityException>(() => UnityEngine.Object.FindObjectOfType<PointModel>().detachPoint(151));
		UnityEngine.Object.FindObjectOfType<PointModel>().detachPoint(30);
		host.Run("wait 1");
		Assert.Contains("PointLabel \"120\"", host.Screen());
		host = host.Restart();
		host.Run("wait 1");
		Assert.Contains("PointLabel \"120\"", host.Screen());
	}

	[Fact]
	public void ShopListsProductsAndUnpaidPurchasesFail()
	{
		var host = Start();
		host.Run(Footer + "Point\nwait 1");
		var screen = host.Screen();
		Assert.Contains("ItemText \"app.flow.favo.purchase.18\"", screen);
		Assert.DoesNotContain("Movie", screen);
		// Without a paid purchase the Tier3 buy fails, points stay at 100 and no history entry is
		// written.
		host.Run(Shop + "Tier3\nwait 1");
		Assert.Contains("The purchase failed.", host.Screen());
		Assert.Equal(100, Points);
		Assert.Empty(DatabaseManager.i.purchaseHistoryList);
		// Closes the failure dialog, reopens the shop and restores.
		host.Run("click Canvases/DialogCanvas/DialogWrapper(Clone)/Window/Container/Button(Clone)\n" + Footer + "Point\nwait 1\n" + Shop + "Restore\nwait 1");
		Assert.Contains("Your purchases have been restored.", host.Screen());
	}

	[Fact]
	public void PaidPurchasesAddPointsOrRemoveAds()
	{
		var host = Start();
		// Each paid purchase in this fact is preceded by its own call, as the RemoveAds buy below
		// shows.
		FakeStore.PayNextPurchaseForTest();
		host.Run(Footer + "Point\nwait 1\n" + Shop + "Tier5\nwait 1");
		Assert.Contains("TitleLabel \"Thanks!\"", host.Screen());
		// Tier5 adds 10000 to the starting 100.
		Assert.Equal(10100, Points);
		Assert.Equal(PurchaseManager.ITEM_ID_POINT_5, DatabaseManager.i.purchaseHistoryList.Single().id);
		// Clears the gift dialog that follows the purchase before the second buy.
		host.Run("wait 1\n" + Gift + "Gift\nwait 2\n" + Gift + "OKButton\nwait 1");
		FakeStore.PayNextPurchaseForTest();
		host.Run(Footer + "Point\nwait 1\n" + Shop + "RemoveAds\nwait 1");
		Assert.Contains("Thanks!", host.Screen());
		// Both purchases and the removed-ads flag are read back after a restart.
		host = host.Restart();
		Assert.Equal(2, DatabaseManager.i.purchaseHistoryList.Count);
		Assert.True(UnityEngine.Object.FindObjectOfType<PurchaseFeatureModel>().isRemoveAd());
	}

	[Fact]
	public void PurchaseRefusedAtThePointCap()
	{
		// 994999 + 4999 = 999998 still passes canPurchase, yet pressing Tier3 opens no dialog at
		// all, neither thanks nor failure.
		var host = Start("FAVO_PermanentPointData", "{\"point\":994999}");
		Assert.True(UnityEngine.Object.FindObjectOfType<PointModel>().canPurchase(4999));
		host.Run(Footer + "Point\nwait 1\n" + Shop + "Tier3\nwait 1");
		Assert.Null(GameObject.Find("Canvases/DialogCanvas/DialogWrapper(Clone)"));
	}

	[Fact]
	public void RevivalShopRewardVideoAddsPointsAndShowsTheGift()
	{
		// A full board ends the game at once; with revival_count_free 3 saved, the revival
		// window's OK leads into the shop with its video row.
		var host = Start(FullBoard.Concat(new[] { "FAVO_PermanentUserData", "{\"revival_count_free\":3}" }).ToArray());
		host.Run("wait 2\n" + Revival + "OKButton\nwait 1");
		Assert.Contains("ItemText \"Watch a video: +300 Gems\"", host.Screen());
		host.Run(Shop + "Movie\nwait 1");
		// The video adds 300 to the starting 100, and a second video is then refused.
		Assert.Equal(400, Points);
		Assert.Contains("TitleLabel \"Gift!\"", host.Screen());
		Assert.False(ADLogic.canAdMovieReward());
	}

	[Fact]
	public void MovieRewardOncePerTenHours()
	{
		Start();
		// 590 minutes is short of ten hours and 610 past it; updateLastMovie then stamps the
		// current time, closing the window again.
		DatabaseManager.i.option(new PermanentUserOptionData { lastMovieDate = DateTime.Now.AddMinutes(-590), hasMovieCount = 1 });
		Assert.False(ADLogic.canAdMovieReward());
		DatabaseManager.i.option(new PermanentUserOptionData { lastMovieDate = DateTime.Now.AddMinutes(-610), hasMovieCount = 1 });
		Assert.True(ADLogic.canAdMovieReward());
		ADLogic.updateLastMovie();
		Assert.False(ADLogic.canAdMovieReward());
	}

	[Fact]
	public void RetryGivesTheGiftThatAVideoDoubles()
	{
		var host = GameOver();
		// 515 matches the coin rule at score 0 with 1 as second argument: 0 / 200 + 15 + 500; the
		// retry shows one ad.
		var output = host.Run("click Canvases/MainCanvas/ResultView/ButtonContainer/RetryButton\nwait 2\nshow");
		Assert.Contains("PointLabel \"515\"", output);
		Assert.Single(Regex.Matches(output, @"\[ads\] show"));
		output = host.Run(Gift + "RewardCollectButton\nwait 5\nshow");
		// Collecting through the video adds the 515 again, 100 + 515 + 515 = 1130, with one more
		// ad shown.
		Assert.Equal(100 + 515 + 515, Points);
		Assert.Contains("PointLabel \"1130\"", output);
		Assert.Single(Regex.Matches(output, @"\[ads\] show"));
		Assert.IsType<Lanlemex.GameModule.ActionableState>(Lanlemex.GameModule.GameStateManager.i.state);
	}

	[Fact]
	public void RemovedAdsStopTheInterstitialAndTheDouble()
	{
		// With removeAd saved, no ad line appears, the gift is not doubled (100 + 515 = 615), and
		// a dialog is left open.
		var host = GameOver("FAVO_PermanentPurchaseFeature", "{\"removeAd\":true}");
		Assert.DoesNotContain("[ads]", host.Run("click Canvases/MainCanvas/ResultView/ButtonContainer/RetryButton\nwait 2\n" + Gift + "RewardCollectButton\nwait 1"));
		Assert.Equal(615, Points);
		Assert.NotNull(GameObject.Find("Canvases/DialogCanvas/DialogWrapper(Clone)"));
	}
}
