/*
 * Collects everything a battle needs before it starts: the battle token, type and stage
 * difficulty, enemy spawn info, unit master data, player and friend units, user status, raid boss
 * values and the units and treasures for a friend battle. Setters store each item as it arrives.
 * Five of the setters also mark a bit in checkIntergrityDataSet_, and IsIntergrityData reports
 * ready only when all five bits are set. The remaining setters mark nothing, so readiness never
 * depends on them. The getters hand back the stored objects themselves, so a caller that edits a
 * returned list or dictionary edits the data held here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/////////////////////////////////////////////////////////////////////////////////////////////////////////////
/// @brief バトルに必要な情報
/////////////////////////////////////////////////////////////////////////////////////////////////////////////
public class BattleSettingData
{
	/// <summary>
	/// Each member before MAX_COUNT indexes one bit of checkIntergrityDataSet_, and MAX_COUNT sizes
	/// that BitArray. A member added before MAX_COUNT therefore becomes one more item that must be
	/// set before IsIntergrityData can return true.
	/// </summary>
	private enum SETTING_DATA_LIST
	{
		FRIEND_UNIT_LIST,
		ENEMIES_SPAWN_INFO,
		MASTER_DATA_UNIT_LIST,
		PLYAER_DATA_LIST,
		USER_STATUS_INFO,
		MAX_COUNT,
	}
	
	string battleToken_;
	
	// データの整合性チェックできているかどうかのフラグ
	bool bIntergrityData_ = false;
	
	// フレンドチーム情報
	FriendTeamData friendTeamData_ = null;

	
	// 敵の情報
	public EnemiesSpawnInfo enemiesSpawnInfo_;
	
	// マスターデータ ユニット一覧
	Dictionary<int, UnitInfoForBattle> unitMasterDataList_ = new Dictionary<int, UnitInfoForBattle>();
	
	// プレイヤーのデータ一覧
	List<PlayerUnitData> playerUnitDataList_ = new List<PlayerUnitData>();
	
	// ユーザのステータス情報
	UserStatusForBattle userStatusForBattle_ = new UserStatusForBattle();
	
	// 整合性チェック
	BitArray checkIntergrityDataSet_ = new BitArray((int)SETTING_DATA_LIST.MAX_COUNT, false);
	
	
	// バトルの種類
	Define.BattleType			battleType;
	
	// RAIDﾎﾞｽ情報(globalHP)
	int raidBossLevel;
	SercurityInt raidBossMaxHp = new SercurityInt();
	SercurityInt raidBossCurrentHp = new SercurityInt();
	int raidBossUnitId;
	
	// Raid制限時間
	int raidLimitTime;
	
	// 自分の上の段に表示するユニットの情報
	int friendBattleLeaderSlotIndex_ = 1;
	UserStatusForBattle friendBattleUserStatusForBattle_ = new UserStatusForBattle(); // User's Status for battle to defend.
	/// <summary>
	/// Both friend-battle lists stay null until their setters run. __GetFriendBattleUnitDataList
	/// can then return null, while __GetFriendBattleSmallTreasureInfoList turns null into an empty
	/// list.
	/// </summary>
	List<PlayerUnitData> friendBattleUnitDataList_;
	List<APIPvpBattleStartRes.Field.FriendSmallTreasuerInfo> friendBattleTreasureList_;

	// 初級(初心者)、上級、絶級の敵データを出現させる場所をステージ内で切り替える
	Define.BattleDifficulty stageBattleDifficulty_ = Define.BattleDifficulty.NORMAL;


	public BattleSettingData(){}

	
	/////////////////////////////////////////////////////////////
	/// @brief バトルに必要なアイテムが全部揃っているかどうかのチェック
	/////////////////////////////////////////////////////////////	
	public bool IsIntergrityData()
	{
		// The loop stops at the first unset bit. For example, if every setter except SetUserStatus
		// has run, the USER_STATUS_INFO bit is still false and the method returns false.
		foreach(bool bSetting in checkIntergrityDataSet_)
		{
			if(!bSetting){ return false;	}
		}
		
		return true;
	}
	
	/////////////////////////////////////////////////////////////
	/// @brief バトルのタイプを指定
	/////////////////////////////////////////////////////////////
	public void SetBattleType(Define.BattleType type)
	{
		battleType = type;	
	}
	
	/////////////////////////////////////////////////////////////
	/// @brief Setter
	/////////////////////////////////////////////////////////////
	/////////////////////////
	// ステージバトルの難易度

	public void SetStageBattleDifficulty(Define.BattleDifficulty difficulty)
	{
		stageBattleDifficulty_ = difficulty;
	}

	/////////////////////////
	// battle_tokenを保存
	public void SetBattleToken(string token)
	{
		battleToken_ = token;	
	}
	
	/////////////////////////
	// Enemiesを生成するための情報セット
	public void SetEnemiesSpawnInfo(EnemiesSpawnInfo info)
	{
		enemiesSpawnInfo_ = info;
		// Set this before SetUnitMasterData, which reads enemiesSpawnInfo_ to decide whether to
		// add a null entry for the enemy tower unit.
		checkIntergrityDataSet_[(int)SETTING_DATA_LIST.ENEMIES_SPAWN_INFO] = true;
	}
	
	/////////////////////////
	// ユニットマスターデータセット
	public void SetUnitMasterData(List<UnitInfo> unitList)
	{
		// Clearing first lets a second call replace the dictionary contents instead of adding to
		// them.
		unitMasterDataList_.Clear();
		foreach(var unit in unitList)
		{
			// Dictionary.Add throws ArgumentException if two units share a unit_id, or if a unit's
			// id equals a key added below.
			unitMasterDataList_.Add(unit.unit_id, new UnitInfoForBattle(unit));
		}

		// Null Object対策 Enemies
		unitMasterDataList_.Add(100002, null);

		// A null entry is added for the enemy tower id only when spawn info is already set, the id
		// is not 100001 and the key is missing. The ContainsKey check keeps Add from throwing when
		// the list already has that id.
		if(enemiesSpawnInfo_ != null && enemiesSpawnInfo_.enemyTowerUnitID_ != 100001 && !unitMasterDataList_.ContainsKey(enemiesSpawnInfo_.enemyTowerUnitID_))
		{
			unitMasterDataList_.Add(enemiesSpawnInfo_.enemyTowerUnitID_, null);
		}
		checkIntergrityDataSet_[(int)SETTING_DATA_LIST.MASTER_DATA_UNIT_LIST] = true;
	}
	
	/////////////////////////
	// プレイヤーデータのセット
	public void SetPlayerUnitData(List<PlayerUnitData> unitList)
	{
		// The caller's list itself is stored, so later changes the caller makes to that list show
		// up here.
		playerUnitDataList_ = unitList;
		checkIntergrityDataSet_[(int)SETTING_DATA_LIST.PLYAER_DATA_LIST] = true;
	}
	
	/////////////////////////
	// フレンドデータのセット
	public void SetFriendTeamData(FriendTeamData data)
	{
		friendTeamData_ = data;
		checkIntergrityDataSet_[(int)SETTING_DATA_LIST.FRIEND_UNIT_LIST] = true;
	}
	
	/////////////////////////
	// ユーザのステータスのセット
	public void SetUserStatus(UserStatusForBattle data)
	{
		// This replaces the default instance created at field initialisation. A null argument is
		// stored as is and still sets the bit.
		userStatusForBattle_ = data;
		checkIntergrityDataSet_[(int)SETTING_DATA_LIST.USER_STATUS_INFO] = true;
	}
	
	/////////////////////////
	// レイドの設定を適用
	public void SetRaidBoss(int unitId, int level, int maxhp, int currenhp, int limitTime)
	{
		// The two HP values go through SercurityInt.Value, and the other raid values are plain
		// ints. No integrity bit is marked, so raid data is never part of the readiness check.
		raidBossUnitId = unitId;
		raidBossMaxHp.Value = maxhp;
		raidBossCurrentHp.Value = currenhp;
		raidBossLevel = level;
		raidLimitTime = limitTime;
	}
	
	/////////////////////////
	// フレンド以来する自分の上の段に表示するユニットの情報をセット	
	public void SetFriendBattleUnitDataList(List<PlayerUnitData> unitList){ friendBattleUnitDataList_ = unitList; }
	/// <summary>
	/// None of the friend-battle setters touch checkIntergrityDataSet_. The leader slot keeps its
	/// default of 1 until this setter is called.
	/// </summary>
	public void SetFriendBattleLeaderSlotindex(int index){ friendBattleLeaderSlotIndex_ = index; }
	public void SetFriendBattleUserStatus(UserStatusForBattle userstatus){ friendBattleUserStatusForBattle_ = userstatus;	}
	public void SetFriendBattleTreasureInfo(List<APIPvpBattleStartRes.Field.FriendSmallTreasuerInfo> list){ friendBattleTreasureList_ = list;	}
	
	
	/////////////////////////////////////////////////////////////
	/// @brief Getter
	/////////////////////////////////////////////////////////////	
	public string GetBattleToken()
	{
		return battleToken_;	
	}
	
	/////////////////////////
	// ステージバトルの難易度
	public Define.BattleDifficulty   GetStageBattleDifficulty()
	{
		return stageBattleDifficulty_;
	}
	
	public EnemiesSpawnInfo __GetEnemiesSpawnInfo()
	{		
		return enemiesSpawnInfo_;
	}
	
	public Dictionary<int, UnitInfoForBattle> __GetUnitMasterData()
	{
		return unitMasterDataList_;	
	}
	
	public List<PlayerUnitData> __GetPlayerUnitData()
	{
		return playerUnitDataList_;
	}

	public FriendTeamData __GetFriendTeamData()
	{
		return friendTeamData_;
	}
	
	public UserStatusForBattle __GetUserStatusForBattle()
	{
		return userStatusForBattle_;
	}
	
	public int __GetRaidBossMaxHp(){ return raidBossMaxHp.Value; }
	public int __GetRaidBossCurrentHp(){ return raidBossCurrentHp.Value; }
	public int __GetRaidBossLevel(){ return raidBossLevel; }
	public int __GetRaidBossUnitID(){ return raidBossUnitId; }
	
	public Define.BattleType __GetBattleType(){ return battleType; }
	
	public int __GetRaidLimitTime(){ return raidLimitTime; }
	
	
	public UserStatusForBattle __GetFriendBattleUserStatusForBattle(){ return friendBattleUserStatusForBattle_; }	
	public int __GetFriendBattleLeaderSlotIndex(){ return friendBattleLeaderSlotIndex_; }
	
	public List<int> __GetFriendBattleSmallTreasureInfoList()
	{
		// A new list is built on every call, so callers may modify it without affecting
		// friendBattleTreasureList_.
		List<int> list = new List<int>();
		
		if(friendBattleTreasureList_ ==null)
			return list;
		
		// The small_treasure values come out in the same order as the stored treasure entries.
		foreach(var treasureInfo in friendBattleTreasureList_)
			list.Add(treasureInfo.small_treasure);
		
		return list;
	}
		
	public List<PlayerUnitData> __GetFriendBattleUnitDataList(){ return friendBattleUnitDataList_; }
}

/////////////////////////////////////////////////////////////////////////////////////////////////////////////
/// @brief バトル用のユーザステータス
/////////////////////////////////////////////////////////////////////////////////////////////////////////////
public class UserStatusForBattle
{
	/// <summary>
	/// Every field starts at zero, which is what the default instance held by BattleSettingData
	/// returns until SetUserStatus replaces it.
	/// </summary>
	public int sigen_min;
	public int sigen_max;
	public float sigen_speed;
	public int tower_hp;

	public UserStatusForBattle(){}
}
