/*
 * Holds game state that must survive scene changes in one persistent singleton: the chosen stage
 * and difficulty, battle type, helper, raid data, gacha results, event selection, and a stack of
 * loaded scene levels. OnAwake marks the object DontDestroyOnLoad and sets difficulty 1 with
 * previous-stage state nothing. Each scene load pushes its level onto the stack; SceneMove and
 * GetPreviousSceneLevel pop from it to support going back. ClearBattleData resets only the helper,
 * battle type and raid info, while Reset clears most fields, using values that differ from
 * OnAwake's (difficulty 0, completeLastStage).
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GlobalSceneDataManager : Singleton<GlobalSceneDataManager>{

	public bool forReviewMode = false;

	public bool bCloseVersion = false;

	//GameMode
	public int myOldCurrentStageId = 0;
	public int selectStage{get;set;}
	public int selectDifficulty{get;set;}
	public PlayingSide playingSide{get;set;}
	public string prefactureName{get;set;}
	public StatePreviousStage statePreviousStage{get;set;}
	public PlayerUnitData combineMainUnitData{get;set;}
	public NetworkCommClass.BattleResult battleResultData = null;
	public List<PlayerUnitData> gashapongUnitList = new List<PlayerUnitData>();
	public bool bGashapongRare = false;
	public HelperInfo selectHelperInfo = null;
	public Define.BattleType currentBattleType = Define.BattleType.STAGE;
	public APIRaidAllRes.Field raidInfoData = null;
	public APIRaidBattleEndRes.Field raidBattleResultData = null;
	
	public bool raidBossAppearance = false;
	public bool bLogout_ = false;
	public Stack<int> previousSceneLevelStack = new Stack<int>();
	public int currentSceneLevel = -1;

	public int selectEventId_  = 0;
	public int selectEventStep_ = 0;
	public bool bUseAllHeartToday_ = false;

	protected override void OnAwake()
	{
		UnityEngine.Object.DontDestroyOnLoad(this);
		selectDifficulty = 1;
		statePreviousStage = StatePreviousStage.nothing;
	}

	/// <summary>
	/// Unity calls this after every scene load, so the top of the stack is normally the level now
	/// showing.
	/// </summary>
	void OnLevelWasLoaded(int level)
	{
		previousSceneLevelStack.Push(level);
	}

	public void SceneMove(int level)
	{
		// Pops only when the top already equals the target. For example, a stack with 5 on top of
		// 2 and SceneMove(5) leaves just 2; any other level leaves the stack unchanged.
		if(previousSceneLevelStack.Count > 0 && previousSceneLevelStack.Peek() == level)
		{
			previousSceneLevelStack.Pop();
		}
	}

	/// <summary>
	/// The current level is popped and the one below is returned but left on the stack. For
	/// example, 5 on top of 2 returns 2. An empty stack gets a 3 pushed and popped, and a single
	/// entry is popped; both cases return 3.
	/// </summary>
	public int GetPreviousSceneLevel()
	{
		if(previousSceneLevelStack.Count <= 0)
		{
			previousSceneLevelStack.Push(3);
		}

		previousSceneLevelStack.Pop();
		if(previousSceneLevelStack.Count <= 0)
		{
			return 3;
		}
		return previousSceneLevelStack.Peek();
	}


	public void ClearBattleData()
	{
		selectHelperInfo = null;
		currentBattleType = Define.BattleType.STAGE;
		raidInfoData = null;
	}



	public void Reset()
	{
		myOldCurrentStageId = 0;
		selectStage = 0;
		selectDifficulty = 0;
		playingSide = PlayingSide.LEFT;
		prefactureName = string.Empty;
		statePreviousStage = StatePreviousStage.completeLastStage;
		combineMainUnitData = null;
		battleResultData = null;
		gashapongUnitList.Clear();
		bGashapongRare = false;
		selectHelperInfo = null;
		currentBattleType = Define.BattleType.STAGE;
		raidInfoData = null;
		previousSceneLevelStack.Clear();
		currentSceneLevel = -1;
		raidBossAppearance = false;
		bLogout_ = false;
		selectEventId_ = 0;
		selectEventStep_ = 0;
		bUseAllHeartToday_ = false;
	}
}

public class HelperInfo
{
	public string helperId_;
	public string nickname_;
	public int level_;
	public int profile_unit_id_;

	public HelperInfo(){}
}
