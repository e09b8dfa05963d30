using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using Prime31;
using UnityEngine;
using Xunit;

/// <summary>What the first scene keeps for the whole run: the tutorial, push registration, crash reports.</summary>
public class TutorialTests
{
	static TutorialManager Tutorial { get { return Singleton<TutorialManager>.Instance; } }

	static UserInfoManager User { get { return Singleton<UserInfoManager>.Instance; } }

	static int Step { get { return (int)typeof(TutorialManager).GetField("step_", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Tutorial); } }

	// The server stand-in's data, as it holds it in memory.
	static T Server<T>(string field)
	{
		return (T)typeof(GameServer.Server).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Host.Server);
	}

	/// <summary>
	/// Runs frames, tapping what the tutorial shows (its line, the hole of its focus, its reward's OK) as soon as a player can,
	/// on the frame after it shows it, and again twice a second while it stays; while it shows nothing and no mask covers the
	/// screen, the player plays the screen under it twice a second (power and unit buttons, result screens, an OK).
	/// </summary>
	static bool Play(System.Func<bool> done, HashSet<int> steps, int frames)
	{
		string shown = null;
		int since = 0;
		return EngineHost.RunUntil(() =>
		{
			steps.Add(Step);
			string target = new[] { "TutorialManager/speechUI_", "TutorialManager/waitTouchUI_/TouchFocus", "TutorialManager/recvRewardUI_/OkButton" }.FirstOrDefault(n => GameObject.Find(n) != null);
			string now = target + Step + Tutorial.transform.FindChild("dialogueLabel_").GetComponent<UILabel>().text;
			if (now != shown)
			{
				shown = now;
				since = Time.frameCount;
			}
			else if (target != null)
			{
				if ((Time.frameCount - since) % 15 == 1) Player.Tap(target);
			}
			else if (Time.frameCount % 15 == 0 && GameObject.Find("TutorialManager/standByUI_") == null)
			{
				foreach (string name in new[] { "SigenUpgradeButton", "slot0", "slot1", "slot2", "slot3", "slot4", "TouchPanel", "ResultPanel" }) Player.Tap(name);
				Player.Press("DefaultOk", "Ok");
			}
			return done();
		}, frames);
	}

	[Fact]
	public void ANewPlayerPlaysTheTutorialThroughItsBattlesToItsEndAndEachMilestoneIsRewardedOnce()
	{
		Host.PlayTo(Define.SceneIndex.LOBBY_SCENE);
		// The helper list of the second stage holds an NPC friend, which the tutorial's friend steps call in.
		lock (Server<object>("lock_"))
		{
			JObject npc = (JObject)Server<JArray>("others_")[0].DeepClone();
			npc["player_id"] = "NPC1";
			npc["player_type"] = (int)Define.PlayerType.NPC;
			Server<JArray>("others_").Add(npc);
			((JArray)Server<JObject>("player_")["friends"]).Add("NPC1");
		}
		Assert.True(EngineHost.RunUntil(() => Tutorial.transform.FindChild("dialogueLabel_").GetComponent<UILabel>().text == "Welcome to the base!", 30));
		// The skip button's handler is empty in this version: the tutorial stays where it is.
		Assert.True(Player.Tap("TutorialManager/skipButton_"));
		Assert.Equal(1, Step);

		HashSet<int> steps = new HashSet<int>();
		int units = User.GetAllUnitList().Count;
		int grade = 0;
		Assert.True(Play(() => { if (Step == 11) grade = Singleton<PlayerController>.Instance.GetCurrentSigenLevel(); return User.TutorialStep == 19; }, steps, 9000), "stopped at step " + Step);
		// The power filled untouched while the tutorial waited for it, until the step that asks for its button.
		Assert.Equal(1, grade);
		// The first battle is won: the stage's first-clear unit and the milestone's unit.
		Assert.Equal((int)Define.SceneIndex.BATTLE_RESULT_SCENE, Application.loadedLevel);
		Assert.Equal(units + 2, User.GetAllUnitList().Count);
		Assert.Contains(User.GetAllUnitList().Values, u => u.UnitId == 1004);

		// The item milestone tapped twice: the server refuses the second report and gives the meteor once.
		int meteors = User.GetItemCount(Define.SkillItemIndex.METEO);
		Assert.True(Play(() => User.TutorialStep == 30, steps, 3000), "stopped at step " + Step);
		Assert.True(Player.Tap("TutorialManager/waitTouchUI_/TouchFocus"));
		Assert.True(Play(() => Step == 31 && NetworkProcesser.GetSendInfoCount() == 0, steps, 600));
		Assert.Equal(meteors + 1, User.GetItemCount(Define.SkillItemIndex.METEO));

		int seals = User.FreeSeal;
		Assert.True(Play(() => User.TutorialStep == 64, steps, 9000), "stopped at step " + Step);
		Assert.Equal(seals + 5, User.FreeSeal);
		Assert.Contains(User.GetAllUnitList().Values, u => u.UnitId == 1005);

		Assert.True(Play(() => User.TutorialStep == 74, steps, 3000), "stopped at step " + Step);
		Assert.Equal(Enumerable.Range(1, 74), steps.Where(s => s > 0).OrderBy(s => s));
		Assert.Equal(new[] { 19, 30, 47, 64 }, Server<JObject>("player_")["tutorial_rewarded"].Select(s => (int)s));
	}

	[Fact]
	public void PushRegistrationSendsTheIdAndSavesTheProjectNumber()
	{
		Host.Fresh();
		GoogleCloudMessaging.TestRegistrationId = "device-1";
		EngineHost.LoadFirstScene();
		DataSaveManager saved = new DataSaveManager("GCM");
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
