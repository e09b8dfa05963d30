/*
 * Drives the game from a fresh start through the title, entry, notice and lobby scenes, and checks
 * what each step leaves behind: the server address, the saved terms file, the nickname, token and
 * hearts from registering and logging in, bad nicknames refused before any request is sent, a new
 * token on a second start, and a daily bonus given only once.
 */
using UnityEngine;
using Xunit;

/// <summary>The start flow as a player goes through it: title, entry loading, notices, lobby.</summary>
public class FlowTests
{
	[Fact]
	public void TitleTakesTermsRegistersAndLogsIn()
	{
		Player.Nickname = "Player1";
		Host.PlayTo(Define.SceneIndex.ENTRY_SCENE);

		// The app's URL must match Host.Server.BaseUrl, or every later request would go to another
		// endpoint.
		Assert.Equal(Host.Server.BaseUrl, NetworkSetting.Data.appUrl_);
		Assert.True(new DataSaveManager("ferms").CheckDataFileExists());
		Assert.Equal("Player1", Singleton<UserInfoManager>.Instance.Nickname);
		Assert.False(string.IsNullOrEmpty(Singleton<UserInfoManager>.Instance.AccessToken));
		Assert.True(Singleton<UserInfoManager>.Instance.Heart > 0);
	}

	[Theory]
	[InlineData("", "名前は２～１０字で入れられるゾ")]
	[InlineData("ab cd", "使用出来ない文字が含まれてるゾ")]
	public void NicknameOutsideTheRuleIsRefusedBeforeSending(string nickname, string message)
	{
		// The scene is loaded without Host.PlayTo, so the test stops at the nickname dialog and
		// types the value itself.
		Host.Fresh();
		EngineHost.LoadFirstScene();
		Assert.True(Host.Play(() => Singleton<DialogManager>.Instance.GetDialog("InputNicknameDlg") != null));
		Singleton<DialogManager>.Instance.GetDialog("InputNicknameDlg").GetComponent<InputNicknameDlg>().inputID.value = nickname;
		Player.Press("InputNicknameDlg", "Ok");

		GameObject dialog = Singleton<DialogManager>.Instance.GetDialog("DefaultOk");
		Assert.Equal(message, dialog.transform.FindChild("CommentLabel").GetComponent<UILabel>().text);
		// A send count of zero and an empty token show the nickname was refused on the device,
		// with no registration request queued.
		Assert.Equal(0, NetworkProcesser.GetSendInfoCount());
		Assert.True(string.IsNullOrEmpty(Singleton<UserInfoManager>.Instance.AccessToken));
	}

	[Fact]
	public void RegisteredPlayerLogsInAgainOnTheNextStart()
	{
		Player.Nickname = "Player1";
		Host.PlayTo(Define.SceneIndex.ENTRY_SCENE);
		string token = Singleton<UserInfoManager>.Instance.AccessToken;

		EntryTests.Restart();
		Assert.True(Host.Play(() => Application.loadedLevel == (int)Define.SceneIndex.TITLE_SCENE));
		Assert.True(Host.Play(() => Application.loadedLevel == (int)Define.SceneIndex.ENTRY_SCENE));

		// A different token shows the second start logged in again instead of keeping the first
		// session's token.
		Assert.NotEqual(token, Singleton<UserInfoManager>.Instance.AccessToken);
		Assert.Equal("Player1", Singleton<UserInfoManager>.Instance.Nickname);
	}

	[Fact]
	public void NoticeGivesTheDailyBonusOnceADay()
	{
		Host.PlayTo(Define.SceneIndex.LOBBY_SCENE);

		// The app starts again the same day: the notice after the entry gives no second bonus.
		EntryTests.Restart();
		// panelShown is OR-ed on every polled run, so a bonus panel seen for even one run between
		// the notice and the lobby fails the test.
		bool panelShown = false;
		Assert.True(Host.Play(() => Application.loadedLevel == (int)Define.SceneIndex.NOTICE_SCENE));
		Assert.True(Host.Play(() =>
		{
			panelShown |= GameObject.Find("DailyBonusPanel") != null;
			return Application.loadedLevel == (int)Define.SceneIndex.LOBBY_SCENE;
		}));
		Assert.False(panelShown);
	}
}
