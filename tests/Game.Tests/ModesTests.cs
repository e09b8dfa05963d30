using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>The battle modes reached from the lobby: raid, event stages, endless battle with rankings, PvP.</summary>
public class ModesTests
{
	static bool Reach(Define.SceneIndex scene, int frames = 600)
	{
		return EngineHost.RunUntil(() => Application.loadedLevel == (int)scene, frames);
	}

	/// <summary>The components of a type under a scene's root object or an open dialog.</summary>
	static T[] Under<T>(string root) where T : Component
	{
		GameObject go = GameObject.Find(root) ?? Singleton<DialogManager>.Instance.GetDialog(root);
		return go == null ? new T[0] : go.GetComponentsInChildren<T>(true);
	}

	static T[] Wait<T>(string root, int count = 1) where T : Component
	{
		Assert.True(EngineHost.RunUntil(() => Under<T>(root).Length >= count, 300), "no " + typeof(T).Name + " under " + root);
		EngineHost.RunFrames(2);
		return Under<T>(root);
	}

	const System.Reflection.BindingFlags Private = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;

	/// <summary>The server stand-in's master or player data in memory.</summary>
	static JObject ServerData(string field)
	{
		return (JObject)typeof(GameServer.Server).GetField(field, Private).GetValue(Host.Server);
	}

	/// <summary>Taps a button that the lobby holds, by name.</summary>
	static void Tap(string name)
	{
		GameObject.Find(name).SendMessage("OnClick");
	}

	static string DialogText(string name)
	{
		GameObject dialog = Singleton<DialogManager>.Instance.GetDialog(name);
		return dialog == null ? null : dialog.GetComponentInChildren<UILabel>(true).text;
	}

	// Taps the named button of a list row or panel.
	static void TapIn(Component owner, string button)
	{
		owner.transform.FindChild(button).gameObject.SendMessage("OnClick");
	}

	static void Ok(string name)
	{
		Singleton<DialogManager>.Instance.GetDialog(name).transform.FindChild("OkButton").gameObject.SendMessage("OnClick");
	}

	/// <summary>A registered player in the lobby, past every tutorial, once the lobby's requests are answered; the server may list one more friend.</summary>
	static void Lobby(string friend = null)
	{
		Host.Fresh();
		if (friend != null) ((JArray)ServerData("player_")["friends"]).Add(friend);
		EngineHost.LoadFirstScene();
		Assert.True(Host.Play(() => Application.loadedLevel == (int)Define.SceneIndex.LOBBY_SCENE));
		Singleton<UserInfoManager>.Instance.TutorialStep = 100;
		Assert.True(EngineHost.RunUntil(() => NetworkProcesser.GetSendInfoCount() == 0, 300));
	}

	/// <summary>From the loading scene into the battle, fought by tapping the power upgrade and, if the player defends, the unit slots until the result is shown.</summary>
	static void Fight(bool defend = true)
	{
		Assert.True(Reach(Define.SceneIndex.BATTLE_SCENE, 3000), "stopped in " + Application.loadedLevelName);
		Assert.True(EngineHost.RunUntil(() => Singleton<GameManager>.Instance.IsGamePlaying(), 600));
		Assert.True(EngineHost.RunUntil(() =>
		{
			Player.Tap("SigenUpgradeButton");
			if (defend) for (int i = 0; i < 5; i++) Player.Tap("slot" + i);
			return Application.loadedLevel == (int)Define.SceneIndex.BATTLE_RESULT_SCENE;
		}, 20000), "stopped in " + Application.loadedLevelName);
	}

	/// <summary>Taps through the battle's result until the game goes back to the lobby.</summary>
	static void LeaveResult()
	{
		Assert.True(EngineHost.RunUntil(() => !Player.Tap("TouchPanel") && Application.loadedLevel == (int)Define.SceneIndex.LOBBY_SCENE, 600));
		Assert.True(EngineHost.RunUntil(() => NetworkProcesser.GetSendInfoCount() == 0, 300));
	}

	/// <summary>The raid list in the lobby's raid dialog.</summary>
	static RaidListPopupItem[] RaidList(bool fresh = true)
	{
		if (fresh) Lobby();
		Tap("LobbyRaidPopupButton");
		return Wait<RaidListPopupItem>("RaidPopupPanel", 2);
	}

	static RaidListPopupItem Raid(string level, bool fresh = true)
	{
		return RaidList(fresh).First(i => i.raidBossLevelLabel_.text == level);
	}

	[Fact]
	public void RaidScreenShowsTheBossRecordAndRewards()
	{
		RaidListPopupItem[] list = RaidList();
		Assert.Equal(new[] { "Lv.3", "Lv.5" }, list.Select(i => i.raidBossLevelLabel_.text));
		Assert.Equal("Friend", list[1].discoverNameLabel_.text);

		TapIn(list[1], "DetailButton");
		Assert.True(Reach(Define.SceneIndex.RAID_SCENE));
		RaidRankPlayerScrollItem[] ranks = Wait<RaidRankPlayerScrollItem>("RaidMainPanel");
		RaidMainPanel raid = (RaidMainPanel)Object.FindObjectOfType(typeof(RaidMainPanel));

		Assert.Equal("[fdcc34]5000[999997]/5000", raid.bossHpLabel.text);
		Assert.True(raid.joinButton_.gameObject.activeSelf);
		Assert.Equal(new[] { "Friend", "1,200" }, new[] { ranks[0].nameLabel_.text, ranks[0].scoreLabel_.text });
		RaidRewardInfoItem[] rewards = raid.rewardInfoList;
		Assert.True(rewards[0].transform.FindChild("seal").gameObject.activeSelf);
		Assert.Equal("x10", rewards[0].transform.FindChild("count").GetComponent<UILabel>().text);
		Assert.Equal("coin", rewards[1].transform.FindChild("itemicon").GetComponent<UISprite>().spriteName);
		Assert.Equal("x1000", rewards[1].transform.FindChild("count").GetComponent<UILabel>().text);

		// The screen's join button takes the player to the raid's battle lobby.
		GameObject.Find("JoinButton").SendMessage("OnClick");
		Assert.True(Reach(Define.SceneIndex.BATTLE_LOBBY_SCENE));
		Assert.Equal(Define.BattleType.RAID, Singleton<GlobalSceneDataManager>.Instance.currentBattleType);
	}

	[Fact]
	public void RaidJoinedFromTheListFightsTheBossAndLowersItsHp()
	{
		TapIn(Raid("Lv.5"), "ChallengeButton");
		Assert.True(Reach(Define.SceneIndex.BATTLE_LOBBY_SCENE));
		EngineHost.RunFrames(30);
		int raidHearts = Singleton<UserInfoManager>.Instance.RaidHeart;
		((BattleStartButton)Object.FindObjectOfType(typeof(BattleStartButton))).SendMessage("OnClick");
		Fight();

		APIRaidBattleEndRes.Field end = Singleton<GlobalSceneDataManager>.Instance.raidBattleResultData;
		Assert.True(end.score > 0, "no damage dealt");
		Assert.Equal(5000 - end.score, end.boss_hp);
		Assert.Equal(raidHearts - 1, Singleton<GlobalSceneDataManager>.Instance.battleResultData.player.raid_heart);

		// The result leads back to the lobby; on the raid's screen, opened from its list, the boss's HP and the player's record
		// show the damage, and the player waits to rejoin.
		LeaveResult();
		TapIn(Raid("Lv.5", false), "DetailButton");
		Assert.True(Reach(Define.SceneIndex.RAID_SCENE));
		RaidRankPlayerScrollItem[] ranks = Wait<RaidRankPlayerScrollItem>("RaidMainPanel", 2);
		RaidMainPanel raid = (RaidMainPanel)Object.FindObjectOfType(typeof(RaidMainPanel));
		Assert.Equal("[fdcc34]" + end.boss_hp + "[999997]/5000", raid.bossHpLabel.text);
		Assert.Contains(ranks, r => r.nameLabel_.text == "Player1" && r.scoreLabel_.text == end.score.ToString("N0"));
		Assert.True(raid.rejoinRemainTimeLabel.gameObject.activeSelf);
	}

	[Fact]
	public void RaidOnCoolDownIsRefusedWithItsMessage()
	{
		// The list offers the raid; the server refuses it and the player goes back to the raid screen, which shows the wait.
		TapIn(Raid("Lv.3"), "ChallengeButton");
		Assert.True(Reach(Define.SceneIndex.BATTLE_LOBBY_SCENE));
		EngineHost.RunFrames(30);
		((BattleStartButton)Object.FindObjectOfType(typeof(BattleStartButton))).SendMessage("OnClick");
		Assert.True(EngineHost.RunUntil(() => DialogText("DefaultOk") != null, 300));
		Assert.Equal("しばらくたってから挑戦してください。", DialogText("DefaultOk"));
		Ok("DefaultOk");
		Assert.True(Reach(Define.SceneIndex.RAID_SCENE));
		Wait<RaidRankPlayerScrollItem>("RaidMainPanel");
		RaidMainPanel raid = (RaidMainPanel)Object.FindObjectOfType(typeof(RaidMainPanel));
		Assert.True(raid.rejoinRemainTimeLabel.gameObject.activeSelf);
		Assert.False(raid.joinButton_.gameObject.activeSelf);
	}

	[Theory]
	[InlineData(1)]
	[InlineData(5)]
	public void RaidEndlessAndPvpAreClosedBelowTheServersLevel(int minLevel)
	{
		Host.Fresh();
		JObject comm = (JObject)ServerData("master_")["sc_comm_value"][0];
		comm["min_raid_level"] = comm["min_infinity_level"] = comm["min_pvp_level"] = minLevel;
		EngineHost.LoadFirstScene();
		Assert.True(Host.Play(() => Application.loadedLevel == (int)Define.SceneIndex.LOBBY_SCENE));
		Singleton<UserInfoManager>.Instance.TutorialStep = 100;
		bool closed = Singleton<UserInfoManager>.Instance.Level < minLevel;
		string message = minLevel + "レベルにならないと解放されないゾ。ガンバレ！";

		Assert.True(EngineHost.RunUntil(() => NetworkProcesser.GetSendInfoCount() == 0 && GameObject.Find("LobbyRaidPopupButton") != null, 300));
		foreach (string button in new[] { "LobbyRaidPopupButton", "LobbyInfinityButton", "LobbyPvpButton" })
		{
			Assert.Equal(closed, GameObject.Find(button).transform.FindChild("LockMark").gameObject.activeSelf);
		}

		Tap("LobbyRaidPopupButton");
		EngineHost.RunFrames(5);
		Assert.Equal(closed, DialogText("DefaultOk") == message);
		Assert.Equal(!closed, Singleton<DialogManager>.Instance.GetDialog("RaidPopupPanel") != null);
		Player.Press("DefaultOk", "Ok");
		Player.Press("RaidPopupPanel", "Close");
		EngineHost.RunFrames(5);
		Assert.Null(Singleton<DialogManager>.Instance.GetDialog("RaidPopupPanel"));

		Tap("LobbyInfinityButton");
		Assert.Equal(!closed, Reach(Define.SceneIndex.ENDLESS_BATTLE_LOBBY_SCENE, 120));
		Assert.Equal(closed, DialogText("DefaultOk") == message);
	}

	[Fact]
	public void EventStageStepChosenIsFoughtAndItsEndSent()
	{
		Lobby();
		// The event list is left by its close button, then opened again.
		Tap("EventStageButton");
		Wait<EventStagePopupItem>("EventStagePopupDlg");
		Player.Press("EventStagePopupDlg", "Close");
		Assert.True(EngineHost.RunUntil(() => Singleton<DialogManager>.Instance.GetDialog("EventStagePopupDlg") == null, 60));
		Tap("EventStageButton");
		TapIn(Wait<EventStagePopupItem>("EventStagePopupDlg")[0], "DetailButton");
		Assert.True(Reach(Define.SceneIndex.EVENT_STAGE_SCENE));
		EventStageScrollItem[] steps = Wait<EventStageScrollItem>("EventStageMainPanel", 2);
		Assert.Equal(new[] { "ステージ1", "ステージ2" }, steps.Select(s => s.transform.FindChild("Label").GetComponent<UILabel>().text));

		TapIn(steps[1], "MoveButton");
		Assert.True(Reach(Define.SceneIndex.BATTLE_LOBBY_SCENE));
		Assert.Equal(Define.BattleType.EVENT, Singleton<GlobalSceneDataManager>.Instance.currentBattleType);
		Assert.Equal(2, Singleton<GlobalSceneDataManager>.Instance.selectEventStep_);
		EngineHost.RunFrames(30);
		int hearts = Singleton<UserInfoManager>.Instance.Heart;
		Singleton<GlobalSceneDataManager>.Instance.battleResultData = null;
		((BattleStartButton)Object.FindObjectOfType(typeof(BattleStartButton))).SendMessage("OnClick");
		Fight();

		// The event's end came back with the heart the start spent.
		NetworkCommClass.BattleResult result = Singleton<GlobalSceneDataManager>.Instance.battleResultData;
		Assert.Equal("", result.promotion_code);
		Assert.Equal(hearts - 1, result.player.heart);
	}

	[Fact]
	public void EndlessRankingsShowTheScoreSentAtTheBattlesEnd()
	{
		Lobby();
		Tap("LobbyInfinityButton");
		Assert.True(Reach(Define.SceneIndex.ENDLESS_BATTLE_LOBBY_SCENE));
		RankingPlayerItem[] rows = Wait<RankingPlayerItem>("EndlessBattleLobbyMain", 2);
		Assert.Equal(new[] { "Friend", "Player1" }, rows.Select(r => r.nameLabel_.text));
		Assert.Equal("12,000", rows[0].scoreLabel_.text);

		GameObject.Find("GlobalTab").SendMessage("OnClick");
		EngineHost.RunFrames(2);
		rows = Under<RankingPlayerItem>("EndlessBattleLobbyMain");
		Assert.Equal(new[] { "Helper", "Friend", "Visitor", "Loner", "Player1" }, rows.Select(r => r.nameLabel_.text));

		// The endless battle's score is sent at its end, when the undefended tower falls, kept by the server and shown in the rankings.
		Singleton<EndlessBattleLobbySceneManager>.Instance.battleStartButton.SendMessage("OnClick");
		Fight(false);
		int score = (int)ServerData("player_")["infinity_score"];
		Assert.True(score > 0);
		LeaveResult();
		Tap("LobbyInfinityButton");
		Assert.True(Reach(Define.SceneIndex.ENDLESS_BATTLE_LOBBY_SCENE));
		rows = Wait<RankingPlayerItem>("EndlessBattleLobbyMain", 2);
		Assert.Contains(rows, r => r.nameLabel_.text == "Player1" && r.scoreLabel_.text == score.ToString("N0"));
	}

	[Fact]
	public void PvpBattleAgainstAFriendsTeamIsFoughtAndItsEndSent()
	{
		Lobby("P00004");
		Tap("LobbyPvpButton");
		Assert.True(Reach(Define.SceneIndex.PVP_BATTLE_LOBBY_SCENE));
		PvpFriendItem[] rows = Wait<PvpFriendItem>("PvpBattleTeamScrollPanel", 2);
		PvpFriendItem friend = rows.First(r => r.nameLabel_.text == "Friend");
		PvpFriendItem helper = rows.First(r => r.nameLabel_.text == "Helper");

		// A row's info button shows that friend's team; its close button leaves it.
		TapIn(helper, "InfoButton");
		FriendTeamInfoPanel team = Singleton<DialogManager>.Instance.GetDialog("FriendTeamInfoDlg").GetComponent<FriendTeamInfoPanel>();
		Assert.Equal("Helper", team.usernickLabel_.text);
		Assert.True(EngineHost.RunUntil(() => team.uiGrid_.transform.childCount > 0, 300));
		Player.Press("FriendTeamInfoDlg", "Close");
		Assert.True(EngineHost.RunUntil(() => Singleton<DialogManager>.Instance.GetDialog("FriendTeamInfoDlg") == null, 60));

		GameObject.Find("PvpStartButton").SendMessage("OnClick");
		EngineHost.RunFrames(5);
		Assert.Equal("フレンドを選んでね", DialogText("DefaultOk"));
		Ok("DefaultOk");

		// The rows' check boxes are one group: ticking Friend unticks Helper, and Friend is the one chosen.
		TapIn(helper, "checkbox");
		TapIn(friend, "checkbox");
		Assert.False(helper.transform.FindChild("checkbox").GetComponent<UIToggle>().value);
		Assert.True(friend.transform.FindChild("checkbox").GetComponent<UIToggle>().value);
		Assert.Equal("P00002", Singleton<PvpBattleLobbySceneManager>.Instance.GetPvpBattleTeamPlayer());
		int raidHearts = Singleton<UserInfoManager>.Instance.RaidHeart;
		Singleton<GlobalSceneDataManager>.Instance.battleResultData = null;
		GameObject.Find("PvpStartButton").SendMessage("OnClick");
		Fight();
		Assert.Equal(Define.BattleType.FRIEND_BATTLE, Singleton<BattleDataController>.Instance.GetBattleType());
		Assert.Equal(new[] { 1004, 1001, 1003 }, Singleton<BattleDataController>.Instance.GetFriendBattleUnitData().Where(u => u != null).Select(u => u.UnitId));
		Assert.Equal(raidHearts - 1, Singleton<GlobalSceneDataManager>.Instance.battleResultData.player.raid_heart);
	}
}
