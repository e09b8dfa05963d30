using UnityEngine;
using Xunit;

// The rules of TimeScaleController and SceneManager (with GlobalSceneDataManager's scene stack) that
// the pause, dialog, title-return and back-button jobs rest on.
public class StateRulesTests
{
	static void Fresh()
	{
		Host.Fresh();
		// The keyed scales are static and outlive the engine's reset.
		TimeScaleController.ForceSetTimeScale(1f);
	}

	static void Click(Define.SceneIndex to, float delayTime)
	{
		SceneMoveButton button = new GameObject("SceneMoveButton").AddComponent<SceneMoveButton>();
		button.index = to;
		button.delayTime = delayTime;
		button.SendMessage("OnClick");
	}

	static void Back()
	{
		new GameObject("BackButton").AddComponent<BackButtonPreviousScene>().SendMessage("OnClick");
	}

	static bool LandOn(Define.SceneIndex scene)
	{
		return EngineHost.RunUntil(() => Application.loadedLevel == (int)scene, 60);
	}

	[Fact]
	public void EachKeyHoldsTimeUntilThatKeyIsRestored()
	{
		Fresh();
		// The battle pause, then a dialog that stops time over it.
		TimeScaleController.AddTimeScale("battle_pause", 0f);
		Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "x", null, Dialog.Option.STOP_TIME_SCAIL);
		EngineHost.RunFrames(2);
		Assert.Equal(0f, Time.timeScale);

		// Closing the dialog lifts only its own key: the pause still holds time.
		Assert.True(Player.Press("DefaultOk", "Ok"));
		EngineHost.RunFrames(1);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(0f, TimeScaleController.GetTimeScale());
		TimeScaleController.RestoreTimeScale("battle_pause");
		Assert.Equal(1f, Time.timeScale);

		// A key added twice is lifted by one restore; restoring a key not held changes nothing.
		TimeScaleController.AddTimeScale("tutorial", 0f);
		TimeScaleController.AddTimeScale("tutorial", 0f);
		TimeScaleController.RestoreTimeScale("tutorial");
		TimeScaleController.RestoreTimeScale("battle lose");
		Assert.Equal(1f, Time.timeScale);

		// The title return forces the speed back whatever keys are held, and they stay dropped.
		TimeScaleController.AddTimeScale("battle lose", 0f);
		TimeScaleController.AddTimeScale("wait_for_request", 0f);
		TimeScaleController.ForceSetTimeScale(1f);
		Assert.Equal(1f, Time.timeScale);
		TimeScaleController.AddTimeScale("cinematic", 0f);
		TimeScaleController.RestoreTimeScale("cinematic");
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void LoadSceneLandsAfterFadeAndDelayAndBackReturnsThroughTheStack()
	{
		Fresh();
		GlobalSceneDataManager global = Singleton<GlobalSceneDataManager>.Instance;
		// A player past the tutorial, as the title's login leaves it, so the lobby starts none.
		Singleton<UserInfoManager>.Instance.TutorialStep = 100;
		Application.LoadLevel((int)Define.SceneIndex.LOBBY_SCENE);
		EngineHost.Frame();

		// A fade of 0.3 s and a delay of 0.5 s: still in the lobby after 10 frames (1/30 s each).
		Click(Define.SceneIndex.EVENT_STAGE_SCENE, 0.5f);
		EngineHost.RunFrames(10);
		Assert.Equal((int)Define.SceneIndex.LOBBY_SCENE, Application.loadedLevel);
		Assert.True(LandOn(Define.SceneIndex.EVENT_STAGE_SCENE));

		Click(Define.SceneIndex.BATTLE_LOBBY_SCENE, 0f);
		Assert.True(LandOn(Define.SceneIndex.BATTLE_LOBBY_SCENE));

		// Back twice walks the way taken, each scene once.
		Singleton<BattleLobbySceneManager>.Instance.OnBackButton();
		Assert.True(LandOn(Define.SceneIndex.EVENT_STAGE_SCENE));
		Assert.Equal(new[] { (int)Define.SceneIndex.EVENT_STAGE_SCENE, (int)Define.SceneIndex.LOBBY_SCENE }, global.previousSceneLevelStack.ToArray());
		Back();
		Assert.True(LandOn(Define.SceneIndex.LOBBY_SCENE));
		Assert.Equal(new[] { (int)Define.SceneIndex.LOBBY_SCENE }, global.previousSceneLevelStack.ToArray());

		// With nothing left beneath, back reloads the lobby and the stack keeps one entry.
		GameObject lobby = GameObject.Find("LobbyMainPanel");
		Back();
		EngineHost.RunFrames(30);
		Assert.True(lobby == null && GameObject.Find("LobbyMainPanel") != null);
		Assert.Equal(new[] { (int)Define.SceneIndex.LOBBY_SCENE }, global.previousSceneLevelStack.ToArray());
	}
}
