using Prime31;
using UnityEngine;
using Xunit;

/// <summary>What the first scene keeps for the whole run: the tutorial, push registration, crash reports.</summary>
public class TutorialTests
{
	static string Line(TutorialManager tutorial)
	{
		return tutorial.transform.FindChild("dialogueLabel_").GetComponent<UILabel>().text;
	}

	static bool Shown(TutorialManager tutorial, string ui)
	{
		return tutorial.transform.FindChild(ui).gameObject.activeSelf;
	}

	static void Tap(TutorialManager tutorial, string button)
	{
		tutorial.transform.FindChild(button).gameObject.SendMessage("OnClick");
	}

	[Fact]
	public void TutorialShowsItsLinesAndReportsItsMilestoneOnce()
	{
		Host.PlayTo(Define.SceneIndex.LOBBY_SCENE);
		TutorialManager tutorial = Singleton<TutorialManager>.Instance;
		Assert.True(EngineHost.RunUntil(() => Line(tutorial) == "Welcome to the base!", 30));
		Tap(tutorial, "speechUI_");
		Assert.Equal("Let's go out on the first stage.", Line(tutorial));
		// The skip button's handler is empty in this version: the tutorial stays where it is.
		Tap(tutorial, "skipButton_");
		Assert.Equal("Let's go out on the first stage.", Line(tutorial));

		// A player who has passed step 62 meets the gift part when the lobby opens.
		Singleton<UserInfoManager>.Instance.TutorialStep = 62;
		Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.LOBBY_SCENE);
		Assert.True(EngineHost.RunUntil(() => Line(tutorial) == "Here is a present for you!", 300));
		Tap(tutorial, "speechUI_");
		Assert.Equal("Use it to get new friends.", Line(tutorial));
		Tap(tutorial, "speechUI_");
		Assert.True(Shown(tutorial, "recvRewardUI_"));

		int seals = Singleton<UserInfoManager>.Instance.FreeSeal;
		Tap(tutorial, "recvRewardUI_/OkButton");
		Assert.True(EngineHost.RunUntil(() => Singleton<UserInfoManager>.Instance.TutorialStep == 64, 300));
		Assert.Equal(seals + 5, Singleton<UserInfoManager>.Instance.FreeSeal);
		Assert.Equal("Let's visit the gacha shop.", Line(tutorial));

		// The same milestone again is refused by the server and the tutorial stays where it is.
		tutorial.StartToStep(64);
		Tap(tutorial, "recvRewardUI_/OkButton");
		Assert.True(EngineHost.RunUntil(() => NetworkProcesser.GetSendInfoCount() == 0, 300));
		Assert.Equal(seals + 5, Singleton<UserInfoManager>.Instance.FreeSeal);
		Assert.True(Shown(tutorial, "recvRewardUI_"));
	}

	[Fact]
	public void PushRegistrationSendsTheIdAndSavesTheProjectNumber()
	{
		Host.Fresh();
		GoogleCloudMessaging.TestRegistrationId = "device-1";
		EngineHost.LoadFirstScene();
		FENVAVEL saved = new FENVAVEL("GCM");
		Assert.True(EngineHost.RunUntil(() => saved.CheckDataFileExists(), 300));
		string number;
		saved.Load();
		saved.GetData<string>("project_number", out number);
		Assert.Equal("000000000000", number);
	}

	[Fact]
	public void CrashReportingIsTurnedOnByTheFirstSceneAndKept()
	{
		foreach (string flag in new[] { "Enabled", "ScreenshotEnabled", "LogEnabled" })
		{
			typeof(SmartBeat.SmartBeat).GetProperty(flag).SetValue(null, false);
		}
		Host.Fresh();
		EngineHost.LoadFirstScene();

		Assert.True(SmartBeat.SmartBeat.Enabled);
		Assert.True(SmartBeat.SmartBeat.ScreenshotEnabled);
		Assert.True(SmartBeat.SmartBeat.LogEnabled);
		Assert.Equal("LogTag", SmartBeat.SmartBeat.DebugLogTag);
		Assert.Equal("Unity", SmartBeat.SmartBeat.LogRedirectTag);
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevel == (int)Define.SceneIndex.TITLE_SCENE, 600));
		Assert.NotNull(Object.FindObjectOfType(typeof(SmartBeat.SmartBeatBehaviour)));
	}
}
