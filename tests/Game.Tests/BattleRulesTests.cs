/*
 * Checks stage battle rules from the outside: sigen growth and upgrades, slot cool times, skill
 * items, leader skill buffs and retiring. Each test enters a battle through the BattleTests
 * helpers and acts by tapping named objects or sending OnClick. It moves time forward by running
 * frames, then reads state back from the game's singletons and managers.
 */
using UnityEngine;
using Xunit;

/// <summary>The rules the stage battle rests on, as the battle core has them.</summary>
public class BattleRulesTests
{
	static PlayerController Player1 { get { return Singleton<PlayerController>.Instance; } }

	static void Seconds(float seconds)
	{
		// This assumes 30 frames a second and truncates, so Seconds(3) runs 90 frames. Waits on a
		// cool time add 0.1 s so the truncated count still passes it.
		EngineHost.RunFrames((int)(seconds * 30));
	}

	static void InBattle()
	{
		BattleTests.ToBattleLobby();
		BattleTests.StartBattle();
	}

	[Fact]
	public void SigenGrowsToItsGradeMaxAndAnUpgradeCostsAndRaisesIt()
	{
		InBattle();
		SigenManager sigen = Player1.GetSigenManager();
		Assert.Equal(1, Player1.GetCurrentSigenLevel());
		Assert.Equal(60, Player1.GetMaxSigen());
		int cost = sigen.GetSigenUpgradeCost();
		Assert.Equal(20, cost);
		// Tap being true means the button was hit, not that the upgrade happened: the level stays
		// 1.
		Assert.True(Player.Tap("SigenUpgradeButton"));
		Assert.Equal(1, Player1.GetCurrentSigenLevel());

		// 12 a second at upgrade level 1, less a third: 8 a second, up to the grade's max.
		Seconds(3);
		// 3 s at 8 a second is 24, and the range allows for rounding.
		Assert.InRange(Player1.GetCurrentSigen(), 23, 25);
		Seconds(10);
		// Ten more seconds would give 104, so 60 is the cap.
		Assert.Equal(60, Player1.GetCurrentSigen());

		Assert.True(Player.Tap("SigenUpgradeButton"));
		// The upgrade is paid from the full bar, 60 - 20 = 40, and the next one costs 10 more.
		Assert.Equal(60 - cost, Player1.GetCurrentSigen());
		Assert.Equal(2, Player1.GetCurrentSigenLevel());
		Assert.True(Player1.GetMaxSigen() > 60);
		Assert.Equal(cost + 10, sigen.GetSigenUpgradeCost());
	}

	[Fact]
	public void ASlotsCoolTimeBlocksASecondSpawn()
	{
		InBattle();
		UnitInfoForBattle first = Player1.GetUnitInfoBySlotIndex(0);
		UnitManager mine = BattleTests.Game.GetPlayerUnitManager();
		// Not enough sigen yet: nothing spawns and nothing is spent.
		Assert.True(Player.Tap("slot0"));
		Assert.Empty(mine.GetMoveableUnitList());
		while (!Player1.IsMaxSigenLevel())
		{
			Seconds(6);
			Player.Tap("SigenUpgradeButton");
		}
		Seconds(20);
		int before = Player1.GetCurrentSigen();
		// With two spawns' cost in hand, only the cool time can stop the second tap below.
		Assert.True(before >= 2 * first.GetSigen());

		Player.Tap("slot0");
		Player.Tap("slot0");
		Assert.Equal(before - first.GetSigen(), Player1.GetCurrentSigen());
		Assert.Single(mine.GetMoveableUnitList());
		// The slot's cool time is a rate where 1 means ready.
		Assert.True(Player1.GetSlotCoolTime(0) < 1f);

		Seconds((float)first.GetCoolTime() + 0.1f);
		Assert.Equal(1f, Player1.GetSlotCoolTime(0));
		Player.Tap("slot0");
		Assert.True(Player1.GetSlotCoolTime(0) < 1f);
	}

	[Fact]
	public void ASkillItemIsUsedOnceAndLoggedForTheBattleReport()
	{
		InBattle();
		GameObject slow = GameObject.Find("skill1");
		int count = Singleton<UserInfoManager>.Instance.GetItemCount(Define.SkillItemIndex.SLOW);
		slow.SendMessage("OnClick");

		// One item is spent and logged by its index. The disabled collider keeps the button from
		// being used again.
		Assert.Equal(count - 1, Singleton<UserInfoManager>.Instance.GetItemCount(Define.SkillItemIndex.SLOW));
		Assert.Equal(new[] { (int)Define.SkillItemIndex.SLOW }, Singleton<BattleDataController>.Instance.GetCurrentBattleLog().GetUsedItemList());
		Assert.False(slow.GetComponent<BoxCollider2D>().enabled);

		// The skill holds the battle until its panel is tapped, then slows the enemy's units.
		EngineHost.RunFrames(2);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(Player.Tap("PauseAnimationPanel(Clone)"));
		Assert.Equal(1f, Time.timeScale);
		// This allows up to 900 frames, 30 s, for an enemy unit to appear.
		Assert.True(EngineHost.RunUntil(() => BattleTests.Game.GetEnemyUnitManager().GetMoveableUnitList().Count > 0, 900));
		Assert.True(BattleTests.Game.GetEnemyUnitManager().GetMoveableUnitList()[0].GetComponentInChildren<AnimationController>().slowRate < 1f);
	}

	[Fact]
	public void TheLeaderSkillBuffRaisesTheStatItNamesForItsActiveTime()
	{
		// The helper's units are strong enough for the leader's attack buff to show in whole points.
		BattleTests.ToBattleLobby();
		BattleTests.PickHelper("Helper");
		BattleTests.StartBattle();
		UnitInfoForBattle leader = Player1.GetLeaderUnitInfo();
		LeaderSkillInfo skill = LeaderSkillMaster.GetLeaderSkillInfo(leader.leader_skill_id);
		Assert.Equal(Define.LeaderSkillType.MYTEAM_BUFF_ATTACK_POWER, skill.type_);
		UnitInfoForBattle helper = BattleTests.Game.GetPlayerUnitManager().GetFriendUnitInfoList()[1005];
		int power = helper.GetAttackPower();
		double moveSpeed = helper.GetMoveSpeed();

		Seconds((float)skill.coolTime_ + 0.1f);
		Assert.Equal(1f, Player1.GetLeaderSkillCoolTimeRate());
		GameObject.Find("LeaderSkillButton").SendMessage("OnClick");
		Seconds(2);
		// The buff adds a truncated percentage of the base. With power 200 and a value of 15 that
		// is (int)(200 × 15 × 0.01) = 30, giving 230.
		Assert.Equal(power + (int)(power * skill.GetCurrentValue() * 0.01f), helper.GetAttackPower());
		Assert.True(helper.GetAttackPower() > power);
		Assert.Equal(moveSpeed, helper.GetMoveSpeed());
		Assert.Equal(Define.LeaderSkillType.MYTEAM_BUFF_ATTACK_POWER, leader.receiving_leader_skill_id);

		// Two seconds have already passed, so after activeTime more the buff is over. MAX_COUNT
		// then marks that no skill is received.
		Seconds((float)skill.activeTime_);
		Assert.Equal(power, helper.GetAttackPower());
		Assert.Equal(Define.LeaderSkillType.MAX_COUNT, leader.receiving_leader_skill_id);
	}

	[Fact]
	public void ASigenLeaderSkillsUnitIconsGoWhenItsActiveTimeEnds()
	{
		// Slot 2 holds a unit whose leader skill lowers the team's sigen costs.
		BattleTests.ToBattleLobby(leaderSlot: 2);
		BattleTests.StartBattle();
		UnitInfoForBattle leader = Player1.GetLeaderUnitInfo();
		LeaderSkillInfo skill = LeaderSkillMaster.GetLeaderSkillInfo(leader.leader_skill_id);
		Assert.Equal(Define.LeaderSkillType.MYTEAM_BUFF_SIGEN, skill.type_);

		Seconds((float)skill.coolTime_ + 0.1f);
		GameObject.Find("LeaderSkillButton").SendMessage("OnClick");
		// This waits up to 300 frames, 10 s, for the skill to take hold.
		Assert.True(EngineHost.RunUntil(() => leader.receiving_leader_skill_id == skill.type_, 300));
		// A unit sent out just before the skill ends is shown with its icon, which goes with the skill.
		Seconds((float)skill.activeTime_ - 1f);
		Assert.True(Player.Tap("slot0"));
		GameObject unit = BattleTests.Game.GetPlayerUnitManager().GetMoveableUnitList()[0].gameObject;
		Assert.NotNull(MomoUtil.GetChildTransformResursiveContains(unit, "iconStat"));
		Assert.True(EngineHost.RunUntil(() => leader.receiving_leader_skill_id == Define.LeaderSkillType.MAX_COUNT, 300));
		// The unit outlives the skill: only its icon is taken away.
		Assert.True(unit.activeInHierarchy);
		Assert.Null(MomoUtil.GetChildTransformResursiveContains(unit, "iconStat"));
	}

	[Fact]
	public void RetiringFromThePauseDialogEndsTheBattleAsRetire()
	{
		InBattle();
		int exp = Singleton<UserInfoManager>.Instance.Exp;
		BattlePauseDlg pause = BattleTests.Game.pauseDlg_.GetComponent<BattlePauseDlg>();
		Assert.True(Player.Tap("PauseButton"));
		Assert.Equal(0f, Time.timeScale);
		// Pausing freezes time and shows the dialog, and resuming undoes both.
		Assert.True(pause.gameObject.activeSelf);
		Assert.True(Player.Tap("resumeButton"));
		Assert.Equal(1f, Time.timeScale);
		Assert.False(pause.gameObject.activeSelf);

		Assert.True(Player.Tap("PauseButton"));
		Assert.True(Player.Tap("retireButton"));
		Player.Press("DefaultYesNo", "Yes");
		Assert.Equal(1f, Time.timeScale);
		// The server answers a retire with battle_result 2: back to the lobby, no rewards.
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevel == (int)Define.SceneIndex.LOBBY_SCENE, 300));
		Assert.Equal(exp, Singleton<UserInfoManager>.Instance.Exp);
	}
}
