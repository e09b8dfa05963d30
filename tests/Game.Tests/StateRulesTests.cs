using System.Linq;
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
	public void LoadSceneLandsAfterTheFadeAndBackReturnsThroughTheStack()
	{
		Host.PlayTo(Define.SceneIndex.LOBBY_SCENE);
		TimeScaleController.ForceSetTimeScale(1f);
		Singleton<UserInfoManager>.Instance.TutorialStep = 100;
		Assert.True(EngineHost.RunUntil(() => NetworkProcesser.GetSendInfoCount() == 0, 300));
		int[] lobby = Singleton<GlobalSceneDataManager>.Instance.previousSceneLevelStack.ToArray();

		// The lobby's event button, the event's detail, then a step of the event: the battle lobby.
		Assert.True(Player.Tap("EventStageButton"));
		Assert.True(EngineHost.RunUntil(() => Player.Tap("DetailButton"), 300));
		Assert.True(LandOn(Define.SceneIndex.EVENT_STAGE_SCENE));
		Assert.True(EngineHost.RunUntil(() => Player.Tap("MoveButton"), 300));

		// A fade of 0.3 s: still on the event screen after 5 frames (1/30 s each).
		EngineHost.RunFrames(5);
		Assert.Equal((int)Define.SceneIndex.EVENT_STAGE_SCENE, Application.loadedLevel);
		Assert.True(LandOn(Define.SceneIndex.BATTLE_LOBBY_SCENE));

		// Back twice walks the way taken, each scene once, and leaves the stack as the lobby had it.
		Assert.True(Player.Tap("BackButton"));
		Assert.True(LandOn(Define.SceneIndex.EVENT_STAGE_SCENE));
		Assert.Equal(new[] { (int)Define.SceneIndex.EVENT_STAGE_SCENE }.Concat(lobby), Singleton<GlobalSceneDataManager>.Instance.previousSceneLevelStack);
		Assert.True(Player.Tap("BackButton"));
		Assert.True(LandOn(Define.SceneIndex.LOBBY_SCENE));
		Assert.Equal(lobby, Singleton<GlobalSceneDataManager>.Instance.previousSceneLevelStack);
	}
}
