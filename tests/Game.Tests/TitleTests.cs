/*
 * Loads the title scene in various states and checks the jobs done before the player leaves it.
 * These are a closed version that blocks every send and deletes the terms file, terms remembered
 * across a restart, a Facebook login ending logged out, the support id in the inquiry page and the
 * copy buttons, an account taken over on a new device, and a server date change that reloads the
 * title. LoggedInAtTitle lets Player act until the screen button takes taps, and the checks poll
 * with RunUntil because the title's work spans many frames.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

// The title scene's jobs beyond FlowTests: version gate, terms kept, Facebook, support id, migration, day change.
public class TitleTests
{
	static GameObject Dialog(string name)
	{
		return Singleton<DialogManager>.Instance.GetDialog(name);
	}

	static TitleSceneMainPanel Title()
	{
		return Object.FindObjectOfType(typeof(TitleSceneMainPanel)) as TitleSceneMainPanel;
	}

	/// <summary>
	/// Reads a private field by reflection; a wrong name makes GetField return null, so GetValue
	/// then throws.
	/// </summary>
	static GameObject Field(TitleSceneMainPanel title, string name)
	{
		return (GameObject)typeof(TitleSceneMainPanel).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(title);
	}

	static bool CanStart()
	{
		GameObject button = GameObject.Find("ScreenButton");
		// The game can start once ScreenButton exists and its collider is on.
		return button != null && button.collider.enabled;
	}

	static string PageUrl()
	{
		WebView page = Object.FindObjectOfType(typeof(WebView)) as WebView;
		return page == null ? null : page.Url;
	}

	/// <summary>Taps a button of the title's information dialog.</summary>
	static void Info(string button)
	{
		GameObject.Find("TitleSceneInfomationDlg/" + button).SendMessage("OnClick");
	}

	static void LoadTitle()
	{
		EngineHost.LoadFirstScene();
		Assert.True(EngineHost.RunUntil(() => Title() != null, 100));
	}

	/// <summary>A registered player logged in on the title, before the tap that leaves it.</summary>
	static void LoggedInAtTitle()
	{
		Host.Fresh();
		Player.Nickname = "Player1";
		LoadTitle();
		// Player.Act is called on each run until the game can start, for up to 3000 runs.
		Assert.True(EngineHost.RunUntil(() =>
		{
			if (CanStart()) return true;
			Player.Act();
			return false;
		}, 3000));
	}

	[Fact]
	public void CloseVersionAsksForTheUpdateAndBlocksEveryLaterSend()
	{
		Host.Fresh();
		// The ferms file is saved first so that the test can show OK on the update dialog deletes
		// it.
		new DataSaveManager("ferms").Save();
		Host.Server.Destination = "CLOSE";
		LoadTitle();
		Assert.True(EngineHost.RunUntil(() => Dialog("DefaultOk") != null, 2000));

		Assert.True(Singleton<GlobalSceneDataManager>.Instance.bCloseVersion);
		bool answered = false;
		NetworkProcesser.SendProcess("support_id/", new APISupportIdReq(), www => answered = true);
		// With bCloseVersion set, this send gets no answer and is not left in the queue.
		Assert.False(EngineHost.RunUntil(() => answered, 100));
		Assert.Equal(0, NetworkProcesser.GetSendInfoCount());
		Assert.True(string.IsNullOrEmpty(Singleton<UserInfoManager>.Instance.AccessToken));
		// No token and no new-user dialog show that the title stopped before login.
		Assert.Null(Dialog("IsNewUserDlg"));

		Player.Press("DefaultOk", "Ok");
		Assert.False(new DataSaveManager("ferms").CheckDataFileExists());
	}

	[Fact]
	public void AcceptedTermsAreNotAskedOnTheNextStart()
	{
		Host.Fresh();
		LoadTitle();
		Assert.True(EngineHost.RunUntil(() => Dialog("ConfirmTermsDlg") != null, 2000));
		Player.Press("ConfirmTermsDlg", "ShowTerms");
		Assert.EndsWith("/mobile_agreement.aspx", PageUrl());
		Assert.NotNull(Dialog("ConfirmTermsDlg"));
		Player.Press("ConfirmTermsDlg", "Yes");
		Assert.True(EngineHost.RunUntil(() => Dialog("IsNewUserDlg") != null, 2000));

		// The app starts again with its files kept.
		EngineHost.Reset();
		LoadTitle();
		// termsAsked is OR-ed on every run, so a terms dialog shown even briefly before
		// IsNewUserDlg fails the test.
		bool termsAsked = false;
		Assert.True(EngineHost.RunUntil(() =>
		{
			termsAsked |= Dialog("ConfirmTermsDlg") != null;
			return Dialog("IsNewUserDlg") != null;
		}, 2000));
		Assert.False(termsAsked);
	}

	[Fact]
	public void FacebookLinkEndsNotLoggedInWithoutSendingTheId()
	{
		LoggedInAtTitle();
		TitleSceneMainPanel title = Title();
		GameObject.Find("TitleSceneMainPanel/FacebookLoginButton").SendMessage("OnClick");
		EngineHost.RunFrames(30);

		// After 30 frames the loading indicator is hidden, the Facebook button is shown again and
		// no Facebook id is stored.
		Assert.False(Field(title, "networkLoadingOb_").activeSelf);
		Assert.True(Field(title, "fbLoginButton_").activeSelf);
		Assert.True(string.IsNullOrEmpty(Singleton<UserInfoManager>.Instance.FacebookId));
	}

	[Fact]
	public void SupportIdOpensTheInquiryFormAndSupportInfoShowsIdAndPasswordToCopy()
	{
		LoggedInAtTitle();
		GameObject.Find("TitleSceneMainPanel/InquiryButton").SendMessage("OnClick");
		Assert.True(EngineHost.RunUntil(() => PageUrl() != null, 2000));
		Assert.EndsWith("?id=1000-2000-3000-4000", PageUrl());

		Info("MainMenuPanel/SupportButton");
		UILabel id = GameObject.Find("TitleSceneInfomationDlg/SupportInfoPanel/IdLabel").GetComponent<UILabel>();
		// The id fills in after the support id answer, and the support panel replaces
		// MainMenuPanel.
		Assert.True(EngineHost.RunUntil(() => id.text == "1000-2000-3000-4000", 2000));
		Assert.Null(GameObject.Find("TitleSceneInfomationDlg/MainMenuPanel"));
		Info("SupportInfoPanel/IdCopyButton");
		// The copy buttons put the id and then the password on the clipboard.
		Assert.Equal("1000-2000-3000-4000", UniClipboard.value);
		Info("SupportInfoPanel/PwCopyButton");
		Assert.Equal("pw100001", UniClipboard.value);
	}

	[Fact]
	public void NewDeviceTakesOverAnAccountAndTheTitleStartsAgain()
	{
		Host.Fresh();
		LoadTitle();
		// RunUntil repeats the press until it succeeds, which is once the dialog exists.
		Assert.True(EngineHost.RunUntil(() => Player.Press("ConfirmTermsDlg", "Yes"), 2000));
		Assert.True(EngineHost.RunUntil(() => Player.Press("IsNewUserDlg", "Continue"), 2000));
		EngineHost.Frame();
		GameObject dialog = Dialog("MigrationInputDlg");
		UIInput id = dialog.transform.FindChild("IdInput").GetComponent<UIInput>();
		UIInput pw = dialog.transform.FindChild("PwInput").GetComponent<UIInput>();

		id.value = "5000-6000-7000-8000";
		pw.value = "wrong";
		Player.Press("MigrationInputDlg", "Ok");
		// A wrong password gives ErrorDlg and leaves MigrationInputDlg open, so the same inputs
		// are reused below.
		Assert.True(EngineHost.RunUntil(() => Dialog("ErrorDlg") != null, 2000));
		Assert.Equal("情報が見つからないゾ", Dialog("ErrorDlg").transform.FindChild("CommentLabel").GetComponent<UILabel>().text);
		Player.Press("ErrorDlg", "Ok");

		// first keeps the current panel so that the wait below can tell a reloaded title apart
		// from this one.
		TitleSceneMainPanel first = Title();
		pw.value = "pw500001";
		Player.Press("MigrationInputDlg", "Ok");
		Assert.True(EngineHost.RunUntil(() => Dialog("DefaultYesNo") != null, 2000));
		// The confirmation sums up the account to be taken over: its level, nickname, seal and
		// coins.
		Assert.StartsWith("Lv.7 OldPhone\n\nダイヤ：50\nコイン：5000", Dialog("DefaultYesNo").transform.FindChild("CommentLabel").GetComponent<UILabel>().text);
		Player.Press("DefaultYesNo", "Yes");
		Assert.True(EngineHost.RunUntil(() => Player.Press("DefaultOk", "Ok"), 2000));

		// The takeover ends in a new title panel that can start and holds the old account's player
		// id, nickname and level.
		Assert.True(EngineHost.RunUntil(() => Title() != null && Title() != first && CanStart(), 3000));
		Assert.Equal("TITLE_SCENE", Application.loadedLevelName);
		Assert.Equal("P00009", Singleton<UserInfoManager>.Instance.PlayerId);
		Assert.Equal("OldPhone", Singleton<UserInfoManager>.Instance.Nickname);
		Assert.Equal(7, Singleton<UserInfoManager>.Instance.Level);

		// The new title's information dialog offers the transfer again and shows the taken-over account's support id.
		Info("MainMenuPanel/MigrationButton");
		Info("MigrationMenuPanel/InputButton");
		Assert.NotNull(Dialog("MigrationInputDlg"));
		Info("MigrationMenuPanel/SupportInfoButton");
		Assert.True(EngineHost.RunUntil(() => GameObject.Find("TitleSceneInfomationDlg/SupportInfoPanel/IdLabel").GetComponent<UILabel>().text == "5000-6000-7000-8000", 2000));
	}

	[Fact]
	public void ANewServerDateSendsTheGameBackToTheTitle()
	{
		LoggedInAtTitle();
		TitleSceneMainPanel first = Title();
		string token = Singleton<UserInfoManager>.Instance.AccessToken;
		// A resume on the same server day shows no dialog; after DaysAhead = 1 the same resume
		// brings DefaultOk, and the title reloads with a new token.
		EngineHost.ApplicationPause(false);
		EngineHost.RunFrames(30);
		Assert.Null(Dialog("DefaultOk"));

		Host.Server.DaysAhead = 1;
		EngineHost.ApplicationPause(false);
		Assert.True(EngineHost.RunUntil(() => Player.Press("DefaultOk", "Ok"), 2000));

		Assert.True(EngineHost.RunUntil(() => Title() != null && Title() != first && CanStart(), 3000));
		Assert.NotEqual(token, Singleton<UserInfoManager>.Instance.AccessToken);
	}
}
