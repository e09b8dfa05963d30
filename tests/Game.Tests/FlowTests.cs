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

		Assert.Equal(Host.Server.BaseUrl, NetworkSetting.Data.appUrl_);
		Assert.True(new FENVAVEL("ferms").CheckDataFileExists());
		Assert.Equal("Player1", Singleton<UserInfoManager>.Instance.Nickname);
		Assert.False(string.IsNullOrEmpty(Singleton<UserInfoManager>.Instance.AccessToken));
		Assert.True(Singleton<UserInfoManager>.Instance.Heart > 0);
	}

	[Fact]
	public void NicknameOutsideTheRuleIsRefusedBeforeSending()
	{
		Host.Fresh();
		Player.Nickname = "a";
		EngineHost.LoadFirstScene();
		Host.Play(() => false, 300);

		Assert.Equal("TITLE_SCENE", Application.loadedLevelName);
		Assert.NotNull(Singleton<DialogManager>.Instance.GetDialog("InputNicknameDlg"));
		Assert.True(string.IsNullOrEmpty(Singleton<UserInfoManager>.Instance.AccessToken));

		Player.Nickname = "Player1";
		Assert.True(Host.Play(() => Application.loadedLevel == (int)Define.SceneIndex.ENTRY_SCENE));
	}

	[Fact]
	public void RegisteredPlayerLogsInAgainAfterALogout()
	{
		Player.Nickname = "Player1";
		Host.PlayTo(Define.SceneIndex.ENTRY_SCENE);
		string token = Singleton<UserInfoManager>.Instance.AccessToken;

		Singleton<GlobalSceneDataManager>.Instance.bLogout_ = true;
		Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.TITLE_SCENE);
		Assert.True(Host.Play(() => Application.loadedLevel == (int)Define.SceneIndex.TITLE_SCENE));
		Assert.True(Host.Play(() => Application.loadedLevel == (int)Define.SceneIndex.ENTRY_SCENE));

		Assert.NotEqual(token, Singleton<UserInfoManager>.Instance.AccessToken);
		Assert.Equal("Player1", Singleton<UserInfoManager>.Instance.Nickname);
	}

	[Fact]
	public void NoticeGivesTheDailyBonusOnceADay()
	{
		Host.PlayTo(Define.SceneIndex.LOBBY_SCENE);

		Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.NOTICE_SCENE);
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
