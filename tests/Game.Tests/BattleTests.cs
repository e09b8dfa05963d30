using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>The stage battle as a player plays it: battle lobby, loading, the battle, the result.</summary>
public class BattleTests
{
	static bool In(Define.SceneIndex scene)
	{
		return Application.loadedLevel == (int)scene;
	}

	/// <summary>A player past the tutorial, in the battle lobby of stage 1, opened by a tap on its icon on the map; with cleared, the server has stage 1 cleared at Normal and Hard; leaderSlot is the team's leader on the server.</summary>
	public static void ToBattleLobby(bool cleared = false, int leaderSlot = 1)
	{
		Host.Fresh();
		JObject player = (JObject)typeof(GameServer.Server).GetField("player_", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Host.Server);
		if (cleared)
		{
			((JArray)player["stage_clear"]).Add(new JObject { { "stage_id", 1 }, { "difficulty", 1 } });
			((JArray)player["stage_clear"]).Add(new JObject { { "stage_id", 1 }, { "difficulty", 2 } });
		}
		player["teams"][0]["leader_slot"] = leaderSlot;
		EngineHost.LoadFirstScene();
		Assert.True(Host.Play(() => In(Define.SceneIndex.LOBBY_SCENE)));
		Singleton<UserInfoManager>.Instance.TutorialStep = 100;
		TimeScaleController.ForceSetTimeScale(1f);
		EngineHost.RunFrames(30);
		foreach (StageIconController icon in GameObject.Find("StagesMapManager").GetComponentsInChildren<StageIconController>())
		{
			if (icon.idStage_ == 1) icon.SendMessage("OnMouseUpAsButton");
		}
		Assert.True(EngineHost.RunUntil(() => In(Define.SceneIndex.BATTLE_LOBBY_SCENE), 300));
		Assert.Equal(1, GlobalSceneDataManager.Instance.selectStage);
		EngineHost.RunFrames(10);
	}

	/// <summary>Picks a helper by tapping the sidekick tab, then the helper's check box.</summary>
	public static void PickHelper(string nick)
	{
		Assert.True(Player.Tap("SideKickButton"));
		EngineHost.RunFrames(2);
		foreach (HelperScrollItem item in GameObject.Find("HelperPanel").GetComponentsInChildren<HelperScrollItem>())
		{
			if (item.nameLabel_.text == nick) item.transform.FindChild("checkbox_back").gameObject.SendMessage("OnClick");
		}
		Assert.NotNull(Singleton<GlobalSceneDataManager>.Instance.selectHelperInfo);
	}

	/// <summary>Taps the start button and waits through loading until the battle plays.</summary>
	public static void StartBattle()
	{
		Assert.True(Player.Tap("StartButton"));
		Assert.True(EngineHost.RunUntil(() => In(Define.SceneIndex.BATTLE_SCENE) && Singleton<GameManager>.Instance.IsGamePlaying(), 600), Application.loadedLevelName);
	}

	public static GameManager Game { get { return Singleton<GameManager>.Instance; } }

	/// <summary>Taps the power upgrade and every unit slot each frame, as an eager player would, until the battle ends.</summary>
	static bool PlayOn(int frames)
	{
		return EngineHost.RunUntil(() =>
		{
			Player.Tap("SigenUpgradeButton");
			for (int i = 0; i < 5; i++) Player.Tap("slot" + i);
			return !Game.IsGamePlaying();
		}, frames);
	}

	/// <summary>Calls in the helper's team and sends units out until the enemy's tower falls, then waits for the result scene.</summary>
	static int WinWithHelper()
	{
		ToBattleLobby();
		int units = Singleton<UserInfoManager>.Instance.GetAllUnitList().Count;
		PickHelper("Helper");
		StartBattle();
		Assert.True(Player.Tap("FriendButton"));
		Assert.False(Player.Tap("FriendButton"));
		Assert.True(PlayOn(4000));
		Assert.True(Singleton<PlayerController>.Instance.GetCurrentSigenLevel() > 1);
		Assert.True(Game.GetEnemyUnitManager().GetTowerUnit().hp_ <= 0);
		Assert.True(Game.GetPlayerUnitManager().GetTowerUnit().hp_ > 0);
		Assert.True(EngineHost.RunUntil(() => In(Define.SceneIndex.BATTLE_RESULT_SCENE), 300));
		EngineHost.RunFrames(2);
		return units;
	}

	/// <summary>Taps through the result until the friend request is offered, says yes, checks the answer's dialog, closes it and taps on to the lobby.</summary>
	static void AskForFriendshipAndLeave(string answer)
	{
		Assert.True(EngineHost.RunUntil(() => Player.Tap("TouchPanel") && Singleton<DialogManager>.Instance.GetDialog("RequestFriendDlg") != null, 300));
		Player.Press("RequestFriendDlg", "Yes");
		Assert.True(EngineHost.RunUntil(() => Singleton<DialogManager>.Instance.GetDialog("DefaultOk") != null, 300));
		Assert.Contains(answer, Singleton<DialogManager>.Instance.GetDialog("DefaultOk").transform.FindChild("CommentLabel").GetComponent<UILabel>().text);
		Player.Press("DefaultOk", "Ok");
		Assert.True(EngineHost.RunUntil(() => !Player.Tap("TouchPanel") && In(Define.SceneIndex.LOBBY_SCENE), 300));
	}

	[Fact]
	public void StageWithAHelperIsWonReportedAndTheHelperAskedForFriendship()
	{
		int units = WinWithHelper();

		// The server's stage_battle_end answer for a win: exp, coins, the first-clear unit, the next stage.
		UserInfoManager user = Singleton<UserInfoManager>.Instance;
		BattleResultMainPanel panel = (BattleResultMainPanel)Object.FindObjectOfType(typeof(BattleResultMainPanel));
		Assert.Equal(10, user.Exp);
		Assert.Equal("50", panel.coinLabel.text);
		Assert.Equal(units + 1, user.GetAllUnitList().Count);
		Assert.Equal(2, user.CurrentStage);
		Assert.Equal(Define.BattleDifficulty.NORMAL, user.GetStageClearInfo(1));
		Assert.Equal(4, user.Heart);

		// Tapping through the result offers a friend request to the helper, which the server takes.
		AskForFriendshipAndLeave("Helper");
	}

	[Fact]
	public void AHelperWhoRefusesFriendshipStillLetsThePlayerLeaveTheResult()
	{
		WinWithHelper();
		JArray others = (JArray)typeof(GameServer.Server).GetField("others_", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Host.Server);
		foreach (JToken other in others) other["refuse"] = true;

		AskForFriendshipAndLeave("フレンド申請ができません");
	}

	[Fact]
	public void LostStageGoesOnWithSealsAndItsTowerRestoredUntilItIsLostAgain()
	{
		ToBattleLobby();
		StartBattle();
		int seals = Singleton<UserInfoManager>.Instance.TotalSeal;

		// Nobody defends: the enemy's units walk up and break the tower; the lose panel offers to continue.
		Assert.True(EngineHost.RunUntil(() => Game.resultAnimation_.gameObject.activeSelf, 7000));
		Unit tower = Game.GetPlayerUnitManager().GetTowerUnit();
		Assert.True(tower.hp_ <= 0);
		Assert.False(Game.IsGamePlaying());
		Assert.Equal(0f, Time.timeScale);

		Assert.True(Player.Tap("ContinueYes"));
		Assert.True(EngineHost.RunUntil(() => Game.IsGamePlaying(), 300));
		Assert.Equal(seals - ScCommValuse.stageContinueSeal_, Singleton<UserInfoManager>.Instance.TotalSeal);
		Assert.Equal(tower.GetMaxHp(), tower.hp_);
		Assert.Equal(1, Game.GetContinueCount());
		Assert.Equal(1f, Time.timeScale);

		// The invincibility's cut-in holds the battle until it is tapped; once it wears off the tower falls again,
		// and a second loss ends the battle without an offer: the result shows the loss.
		EngineHost.RunFrames(2);
		Assert.True(Player.Tap("PauseAnimationPanel(Clone)"));
		Assert.True(EngineHost.RunUntil(() => In(Define.SceneIndex.BATTLE_RESULT_SCENE), 9000));
		EngineHost.RunFrames(2);
		Assert.NotNull(GameObject.Find("BattleResultPanel/Lose"));
		Assert.Null(GameObject.Find("BattleResultPanel/Win"));
		Assert.Equal(0, (int)Singleton<UserInfoManager>.Instance.GetStageClearInfo(1));
	}

	[Fact]
	public void ClearedStageIsSkippedAtTheTappedDifficultyWithItsClearTickets()
	{
		ToBattleLobby(true);
		UILabel count = GameObject.Find("TicketLabel").GetComponent<UILabel>();
		int tickets = Singleton<UserInfoManager>.Instance.ClearTicket;
		int exp = Singleton<UserInfoManager>.Instance.Exp;

		// Very Hard opens once Hard is cleared, but its tickets are refused while it is not cleared itself.
		Assert.True(Player.Tap("VeryHard"));
		Assert.Equal("x" + ScCommValuse.clearTicketVeryHardCount, count.text);
		Assert.True(Player.Tap("ClearTicketButton"));
		Assert.Equal("既にクリアしたステージにてのみ使用可能です。", Singleton<DialogManager>.Instance.GetDialog("DefaultOk").transform.FindChild("CommentLabel").GetComponent<UILabel>().text);
		Player.Press("DefaultOk", "Ok");

		// Hard, one of the group, turns Very Hard off; its tickets clear the stage at Hard.
		Assert.True(Player.Tap("Hard"));
		Assert.False(GameObject.Find("VeryHard").GetComponent<UIToggle>().value);
		Assert.Equal("x" + ScCommValuse.clearTicketHardCount, count.text);
		Assert.True(Player.Tap("ClearTicketButton"));
		Player.Press("DefaultYesNo", "Yes");
		Assert.True(EngineHost.RunUntil(() => In(Define.SceneIndex.BATTLE_RESULT_SCENE), 300));
		EngineHost.RunFrames(2);
		JObject player = (JObject)typeof(GameServer.Server).GetField("player_", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Host.Server);
		Assert.Equal(tickets - ScCommValuse.clearTicketHardCount, (int)player["clear_ticket"]);
		Assert.Equal(tickets - ScCommValuse.clearTicketHardCount, Singleton<UserInfoManager>.Instance.ClearTicket);
		Assert.Equal(exp + 20, Singleton<UserInfoManager>.Instance.Exp);
	}
}
