// Lanlemex's first start, tutorial, menu, config, dialogs and feedback (L1, L3, L10, L11, L14, L15), driven as the host does.
using System;
using System.IO;
using System.Linq;
using Lanlemex;
using Lanlemex.GameModule;
using Lanlemex.UIModule;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Each fact runs the game host from a save folder and drives it with click, drag, tap and wait
/// commands, checking the printed screen, opened URLs and the GameStateManager state.
/// </summary>
public class LanlemexUiTests
{
	/// <summary>
	/// DialogButton clicks the first button of the top dialog; the other constants are path
	/// prefixes that take a child name.
	/// </summary>
	const string Menu = "click Canvases/MenuCanvas/Wrapper/MenuContainer/", Config = "click Canvases/ConfigCanvas/Wrapper/",
		Detail = "click Canvases/ConfigDetailCanvas/Wrapper/", DialogButton = "click Canvases/DialogCanvas/DialogWrapper(Clone)/Window/Container/Button(Clone)",
		OpenMenu = "click Canvases/MainCanvas/MenuButton\nwait 1\n";

	/// <summary>Main on a new save folder with the policy agreed and, unless asked, the tutorial done.</summary>
	static Host InMain(bool tutorialDone = true, params string[] args)
	{
		// The begginer flag decides whether the tutorial runs; extra args such as --offline go
		// straight to the host.
		var saves = Play.Saves("IS_AGREED_POLICY", "true", "FAVO_PermanentTutorialData", "{\"begginer\":" + (tutorialDone ? "true}" : "false}"));
		var host = Play.Start("lanlemex", saves, args);
		host.Run("wait 2");
		return host;
	}

	static IGameState State => GameStateManager.i.state;

	[Fact]
	public void FirstStartAsksForThePolicyOnce()
	{
		// With no save folder the policy dialog appears; Privacy then ToS open their URLs in that
		// order, and accepting loads Main, which a restart then opens without the dialog.
		var host = Play.Start();
		Assert.Contains("Privacy Policy and Terms of Service", host.Run("wait 1\nshow"));
		Assert.Equal($"OpenURL: {Define.PRIVACY_URL}\nOpenURL: {Define.TOS_URL}\n", host.Run("click Canvas/PolicyDialog/Container/PrivacyButton\nclick Canvas/PolicyDialog/Container/ToSButton"));
		host.Run("click Canvas/PolicyDialog/Container/AcceptButton\nwait 1");
		Assert.Equal("Main", SceneManager.GetActiveScene().name);
		host = host.Restart();
		Assert.DoesNotContain("PolicyDialog", host.Run("wait 1\nshow"));
		Assert.Equal("Main", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void TutorialLeadsTheFirstGameToItsFirstLevelUp()
	{
		var host = InMain(tutorialDone: false);
		// During the tutorial the menu and shop clicks do nothing and a drag to a wrong spot
		// reports No CanPut, while the hint lights the cell HEX_-1_3_.
		var screen = host.Run("click Canvases/MainCanvas/MenuButton\nclick Canvases/MainCanvas/Footer/Point\ndrag 375 259 375 500\nshow");
		Assert.DoesNotContain("MenuContainer", screen);
		Assert.DoesNotContain("PurchaseCanvas\n    Wrapper", screen);
		Assert.Contains("DebugText \"No CanPut\"", screen);
		var lit = Object.FindObjectsOfType<HexDummy>().Select(d => d.transform.position);
		Assert.Contains(GameObject.Find("HEX_OBJECT_LIST/HEX_-1_3_").transform.position, lit);
		// The scripted drags and the tap place the tutorial pieces until a ×2 combo shows.
		host.Run("drag 375 259 335 639\nwait 2\ntap 375 259\nwait 1.5\ndrag 375 259 456 590\nwait 4\ndrag 597 259 497 541\nwait 0.5");
		Assert.Contains("Label \"×2\"", host.Screen());
		Assert.Contains("Title \"Combo!\"", host.Run("wait 2\nshow"));
		host.Run(DialogButton + "\nwait 1\ndrag 153 259 497 443\nwait 4");
		Assert.Contains("Title \"Level up!\"", host.Screen());
		// By the level-up the begginer flag is saved as true, and after its dialog the menu opens.
		Assert.True(SaveWrapper.getData<PermanentTutorialData>("FAVO_PermanentTutorialData").begginer);
		Assert.Contains("MenuContainer", host.Run(DialogButton + "\nwait 1\n" + OpenMenu + "show"));
	}

	[Fact]
	public void MenuRanksConfiguresAndRetriesAfterAConfirm()
	{
		var host = InMain();
		// Ranking prints the leaderboard line and the close removes the menu wrapper.
		Assert.Contains("[leaderboard] show", host.Run(OpenMenu + Menu + "Ranking\n" + Menu + "CloseButton\nwait 1"));
		Assert.Null(GameObject.Find("Canvases/MenuCanvas/Wrapper"));
		host.Run(OpenMenu + Menu + "Config\nwait 1");
		Assert.NotNull(GameObject.Find("Canvases/ConfigCanvas/Wrapper/Sound"));
		// The retry confirmation stops the game; the #2 button returns it to play, while the plain
		// DialogButton click at the second retry restarts it.
		Assert.Contains("Quit this game and start a new one?", host.Run(Config + "CloseButton\nwait 1\n" + Menu + "Retry\nwait 1.5\nshow"));
		Assert.IsType<StopState>(State);
		host.Run(DialogButton + "#2\nwait 1");
		Assert.IsType<ActionableState>(State);
		host.Run(OpenMenu + Menu + "Retry\nwait 1.5\n" + DialogButton);
		Assert.IsType<GameRestartState>(State);
	}

	[Fact]
	public void RankingOfflineShowsTheOfflineDialog()
	{
		// With --offline the ranking shows the offline message and never prints the leaderboard
		// line.
		var host = InMain(true, "--offline");
		var screen = host.Run(OpenMenu + Menu + "Ranking\nwait 1\nshow");
		Assert.Contains("You are offline.", screen);
		Assert.DoesNotContain("[leaderboard] show", screen);
	}

	[Fact]
	public void ConfigSavesSwitchesAndLanguageAndOpensTheLinks()
	{
		var host = InMain();
		try
		{
			// Sound and Vibration both start off here: one press each turns them on, which a
			// restart keeps, and a further press turns vibration off.
			host.Run(OpenMenu + Menu + "Config\nwait 1\n" + Config + "Sound\n" + Config + "Vibration");
			host = host.Restart();
			var screen = host.Run("wait 2\n" + OpenMenu + Menu + "Config\nwait 1\nshow");
			Assert.True(SaveWrapper.getBool(KeyDefine.SOUND_ON) && SaveWrapper.getBool(KeyDefine.VIBRATION_ON));
			Assert.Contains("Icon [sound_on]", screen);
			Assert.Contains("Icon [vibration_on]", screen);
			Assert.Contains("Icon [vibration_off]", host.Run(Config + "Vibration\nshow"));
			Assert.False(SaveWrapper.getBool(KeyDefine.VIBRATION_ON));
			// Choosing ja saves the language key and shows the confirmation in that language.
			screen = host.Run(Config + "Language\nwait 1\n" + Detail + "RowList/ja\nwait 1\nshow");
			Assert.Equal("ja", SaveWrapper.getString(KeyDefine.SELECTED_LANG));
			Assert.Contains("Message \"言語を変更しました。\"", screen);
			// Seven clicks open six URLs, so one of them opens none; the mail subject is escaped
			// with Uri.EscapeDataString.
			var output = host.Run(DialogButton + "\n" + Detail + "CloseButton\nwait 1\n" + Config + "Credit\nwait 1\n" + Detail + "RowList/flow\n" + Detail + "RowList/tester_a\n"
				+ Detail + "CloseButton\nwait 1\n" + Config + "MailButton\n" + Config + "Tutorial\n" + Config + "ToS\n" + Config + "Privacy\n" + Config + "ReviewButton");
			Assert.Equal(new[] { "https://studio-one.example/", "mailto:support@example.com?subject=" + Uri.EscapeDataString("お問い合わせ"),
				Define.SITE_URL, Define.TOS_URL, Define.PRIVACY_URL, "market://details?id=" + Define.AN_APP_ID },
				output.Split('\n').Where(l => l.StartsWith("OpenURL: ")).Select(l => l.Substring(9)));
		}
		finally
		{
			// Removes the saved language and refreshes the strings, so the ja choice does not
			// carry into later facts.
			SaveWrapper.deleteKey(KeyDefine.SELECTED_LANG);
			StringManager.refreshLang();
		}
	}

	[Fact]
	public void DialogShowsItsPartsStopsTheGameAndAnswersThePressedButton()
	{
		var host = InMain();
		DialogManager.BUTTON_TYPE? pressed = null;
		var param = DialogManager.createParam();
		param.title = "Title";
		param.message = "Message";
		param.image_path = "Image/UI/gift";
		// The buttons come in CANCEL, OK order, so DialogButton, which clicks the first, answers
		// CANCEL.
		param.buttonTypes = new[] { DialogManager.BUTTON_TYPE.CANCEL, DialogManager.BUTTON_TYPE.OK };
		param.callback = type => pressed = type;
		Object.FindObjectOfType<DialogManager>().add(param);
		var screen = host.Run("wait 1\nshow");
		Assert.Contains("Title \"Title\"", screen);
		Assert.Contains("Image [gift]", screen);
		Assert.Contains("Message \"Message\"", screen);
		Assert.Contains("Icon [icon_ng]", screen);
		Assert.Contains("Icon [icon_ok]", screen);
		// While the dialog shows, the state is StopState; the press closes the canvas and returns
		// to ActionableState.
		Assert.IsType<StopState>(State);
		host.Run(DialogButton + "\nwait 1");
		Assert.Equal(DialogManager.BUTTON_TYPE.CANCEL, pressed);
		Assert.Null(Object.FindObjectOfType<UIDialogCanvas>());
		Assert.IsType<ActionableState>(State);
		Object.FindObjectOfType<DialogManager>().add(param);
		// The same param is added again; two button clicks later no dialog canvas is left and play
		// has resumed.
		host.Run("wait 0.2\n" + DialogButton + "\nwait 1\n" + DialogButton + "\nwait 1");
		Assert.Null(Object.FindObjectOfType<UIDialogCanvas>());
		Assert.IsType<ActionableState>(State);
	}

	[Fact]
	public void FeedbackFollowsTheSettingsAndTheScreen()
	{
		var host = InMain();
		// A drag down off the board with sound off prints no sound line and reports No CanSetMap;
		// at the default screen the main window sits at y 30.
		var screen = host.Run("drag 375 259 375 1250\nwait 1\nshow");
		Assert.DoesNotContain("[sound]", screen);
		Assert.Contains("DebugText \"No CanSetMap\"", screen);
		Assert.Contains("TestMonster [red01]", screen);
		Assert.Contains("AppInfoLabel \"Version: 1.0.0", screen);
		Assert.Equal(30f, GameObject.Find("Canvases/MainCanvas/Window").GetComponent<RectTransform>().anchoredPosition.y);
		Assert.Contains("VersionLabel \"Ver. 1.0.0\"", host.Run(OpenMenu + Menu + "Config\nwait 1\nshow"));
		// Once sound and vibration are both on, the run ends with these sound and vibration lines,
		// where the earlier drag printed none.
		Assert.EndsWith("[sound] catch\n[vibration] 1\n[sound] catch\n",
			host.Run(Config + "Sound\n" + Config + "Vibration\n" + Config + "CloseButton\nwait 1\n" + Menu + "CloseButton\nwait 1\ndrag 375 259 375 1250\nwait 1"));
		// 0.2 seconds after a Tier3 press the cover panel is up.
		host.Run("click Canvases/MainCanvas/Footer/Point\nwait 1\nclick Canvases/PurchaseCanvas/Wrapper/Window/Tier3\nwait 0.2");
		Assert.NotNull(GameObject.Find("Canvases/CoverCanvas/CoverPanel"));
		// A 1125x2436 screen moves the main window to y -65.
		host = host.Restart("--screen", "1125x2436");
		host.Run("wait 1");
		Assert.Equal(-65f, GameObject.Find("Canvases/MainCanvas/Window").GetComponent<RectTransform>().anchoredPosition.y);
	}
}
