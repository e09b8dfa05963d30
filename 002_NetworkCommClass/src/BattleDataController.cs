/*
 * Keeps the setting data of the battle being prepared, hands out its parts with fallbacks when
 * none exists, and keeps a rotating battle log whose slot index is saved through DataSaveManager.
 * OnAwake loads or creates the save and attaches a BattleLog component for the saved slot.
 * CreateBattleSettingData must run before the getters return real data. UpdateDataForGameStart
 * applies bonuses to cloned unit info, moves the log to the next slot, saves the index and starts
 * logging. BattleLogEnd closes the log and saves again.
 */
using UnityEngine;
using System.Collections.Generic;


public class BattleDataController : Singleton<BattleDataController>
{
	/// <summary>
	/// Inclusive upper bound of the log slot index, so slots 0 to 5 give six log names in rotation.
	/// </summary>
	private const int MAX_LOG_COUNT = 5;
	BattleSettingData battleSettingData_;            //バトルデータ
    DataSaveManager dataSave_;
	BattleLog currentBattleLog;
	/// <summary>
	/// Slot of the active log, persisted under the key "current_battle_index" and used to build
	/// names such as "battlelog_3".
	/// </summary>
	int currentBattleIndex = 0;
	
	public BattleDataController(){}
	
	protected override void OnAwake ()
	{
		base.OnAwake();
		//--ログ管理用コード-------------------
        dataSave_ = new DataSaveManager("battle_control_data");
		// When no saved file can be loaded, a new one is written with the index at 0, so the read
		// below has a stored value.
		if(!dataSave_.Load()){
			CLog.Log("create battle control data file", CLog.LEVEL.NORMAL);
			dataSave_.AddData<int>("current_battle_index", currentBattleIndex);
			dataSave_.Save();
		}
		dataSave_.GetData<int>("current_battle_index", out currentBattleIndex, 0);
		// The log lives as a component on this same GameObject, and LoadLog reopens the slot saved
		// when the last battle started.
		currentBattleLog = this.gameObject.AddComponent<BattleLog>();
        currentBattleLog.LoadLog("battlelog_" +currentBattleIndex);
		//--ログ管理用コード--ここまで--------------
		
		DontDestroyOnLoad(this);	//アプリケーションを終了するまでこのゲームオブジェクトを保持する
	}
	public BattleLog GetCurrentBattleLog(){
		return currentBattleLog;
	}

	public void BattleLogStart(){
		currentBattleLog.BattleLogStart();
	}

	public void BattleLogEnd(){
		currentBattleLog.BattleLogEnd();

		// Persists the save container after the log is closed; the index itself was already
		// written when the battle started.
		dataSave_.Save();
	}

	/// <summary>
	/// バトルデータを作成
	/// </summary>
	/// <param name="type">バトルのタイプ</param>
	public BattleSettingData CreateBattleSettingData(Define.BattleType type)
	{
		// Each call replaces the previous setting data, which every getter below reads.
		battleSettingData_ = new BattleSettingData();
		battleSettingData_.SetBattleType(type);
		return battleSettingData_;
	}
	
	/// <summary>
	/// バトルデータを取得
	/// </summary>
	public BattleSettingData GetBattleSettingData()
	{
		if(battleSettingData_ == null){
			CLog.Log("battle data is null.  plz user CreateBattleData First", CLog.LEVEL.ERROR);
			return null;
		}
		return battleSettingData_;
	}

	/// <summary>
	/// From here through GetRaidLimitTime, missing setting data yields null, 0 or STAGE instead of
	/// an error.
	/// </summary>
	public FriendTeamData GetFriendTeamData()
	{
		if (battleSettingData_ == null) {
			return null;
		}
		return battleSettingData_.__GetFriendTeamData();
	}
	
	public EnemiesSpawnInfo GetEnemiesSpawnInfo ()
	{
		if(battleSettingData_ == null){
			return null;
		}
		return battleSettingData_.__GetEnemiesSpawnInfo();
	}
	
	public List<PlayerUnitData> GetMyTeamList()
	{
		if (battleSettingData_ == null) {
			return null;
		}
		return battleSettingData_.__GetPlayerUnitData();
	}
	
	public Dictionary<int, UnitInfoForBattle> GetUnitInfoData()
	{
		if(battleSettingData_ == null){
			return null;
		}
		return battleSettingData_.__GetUnitMasterData();
	}
	
	public UserStatusForBattle GetUserBattleStatus ()
	{
		if(battleSettingData_ == null){
			return null;
		}
		return battleSettingData_.__GetUserStatusForBattle();
	}
	
	public Define.BattleType GetBattleType()
	{
        if (battleSettingData_ == null)
        {
            return Define.BattleType.STAGE;
        }
		return battleSettingData_.__GetBattleType();
	}
	
	public int GetRaidBossUnitId()
	{
		if (battleSettingData_ == null) {
			return 0;
		}
		return battleSettingData_.__GetRaidBossUnitID();
	}
	
	public int GetRaidBossMaxHp()
	{
		if (battleSettingData_ == null) {
			return 0;
		}
		return battleSettingData_.__GetRaidBossMaxHp();
	}
	
	public int GetRaidBossCurrentHp()
	{
		if (battleSettingData_ == null) {
			return 0;
		}
		return battleSettingData_.__GetRaidBossCurrentHp();
	}
	
	public int GetRaidBossLevel()
	{
		if (battleSettingData_ == null) {
			return 0;
		}
		return battleSettingData_.__GetRaidBossLevel();
	}
	
	public int GetRaidLimitTime()
	{
		if (battleSettingData_ == null) {
			return 0;
		}
		return battleSettingData_.__GetRaidLimitTime();
	}

	/// <summary>
	/// The four friend-battle accessors read the setting data without a null check, so they need
	/// CreateBattleSettingData to have been called.
	/// </summary>
	public List<PlayerUnitData> GetFriendBattleUnitData(){
		return battleSettingData_.__GetFriendBattleUnitDataList();
	}
	public int GetFriendBattleLeaderSlotIndex(){
		return battleSettingData_.__GetFriendBattleLeaderSlotIndex();
	}
	public UserStatusForBattle GetFriendBattleUserstatusForBattle(){
		return battleSettingData_.__GetFriendBattleUserStatusForBattle();
	}
	public List<int> GetFriendBattleSmalltreasureList(){
		return battleSettingData_.__GetFriendBattleSmallTreasureInfoList();
	}

    /// <summary>
    /// Order matters: bonuses are applied before logging starts, and the index is advanced and
    /// saved before the new log opens. Example: from index 5 it becomes 6, exceeds MAX_LOG_COUNT
    /// and wraps to 0, so the log is "battlelog_0".
    /// </summary>
    public void UpdateDataForGameStart()
    {
		UserPersonalAbilityApply();

		currentBattleIndex ++;
		if(currentBattleIndex > MAX_LOG_COUNT){
			currentBattleIndex = 0;
		}

		if(currentBattleLog != null)
			Destroy(currentBattleLog);
		currentBattleLog = this.gameObject.AddComponent<BattleLog>();
        currentBattleLog.InitLog("battlelog_" + currentBattleIndex);
		// Stores the new index under the same key and writes it at once, so a restart reopens this
		// slot.
		dataSave_.AddData<int>("current_battle_index", currentBattleIndex);
		dataSave_.Save();

		currentBattleLog.BattleLogStart();
    }

	/// <summary>
	/// Does nothing without setting data or when it fails its integrity check. Player units get six
	/// treasure bonuses from the user's treasure list, friend-battle units the same six from the
	/// friend's small treasure list, and friend-team units none, each on a clone of their master
	/// info. Enemy master entries are updated in place instead.
	/// </summary>
	private void UserPersonalAbilityApply ()
	{
		if(battleSettingData_ == null){
			return;
		}
		if(!battleSettingData_.IsIntergrityData()){
			CLog.Log("battle data is not intergrity, can't UserPersonalAbilityApply", CLog.LEVEL.ERROR);
			return;
		}
		foreach (PlayerUnitData unit in battleSettingData_.__GetPlayerUnitData()) {
			if (unit == null) {
				continue;
			}
			// Cloning keeps the shared master entry unchanged; the dictionary indexer throws if
			// the unit id has no master entry.
			UnitInfoForBattle copyInfo = MomoUtil.CreateCloneUnitInfo(battleSettingData_.__GetUnitMasterData()[unit.UnitId]);
			copyInfo.UserAbillitySetting(Define.TreasureFuncType.UNIT_ATTACK_SPEED_UP, Singleton<UserInfoManager>.Instance.GetTreasureList());
			copyInfo.UserAbillitySetting(Define.TreasureFuncType.UNIT_COOL_TIME_DOWN, Singleton<UserInfoManager>.Instance.GetTreasureList());
			copyInfo.UserAbillitySetting(Define.TreasureFuncType.UNIT_HP_UP, Singleton<UserInfoManager>.Instance.GetTreasureList());
			copyInfo.UserAbillitySetting(Define.TreasureFuncType.UNIT_MOVE_SPEED_UP, Singleton<UserInfoManager>.Instance.GetTreasureList());
			copyInfo.UserAbillitySetting(Define.TreasureFuncType.UNIT_POWER_UP, Singleton<UserInfoManager>.Instance.GetTreasureList());
			copyInfo.UserAbillitySetting(Define.TreasureFuncType.UNIT_RANGE_UP, Singleton<UserInfoManager>.Instance.GetTreasureList());			
			copyInfo.SetUserData(unit.Level, unit.SpecialComposeCount, 1.0f);
			
			unit.SetUnitInfo(copyInfo);
		}
		//add friend team
		if (battleSettingData_.__GetFriendTeamData() != null) {
			foreach (PlayerUnitData unit in battleSettingData_.__GetFriendTeamData().GetTeamUnitList()) {
				if (unit == null) {
					continue;
				}
				UnitInfoForBattle copyInfo = MomoUtil.CreateCloneUnitInfo(battleSettingData_.__GetUnitMasterData()[unit.UnitId]);
				copyInfo.SetUserData(unit.Level, unit.SpecialComposeCount, 1.0f);
				
				unit.SetUnitInfo(copyInfo);
			}
		}

		if (battleSettingData_.__GetFriendBattleUnitDataList() != null) {
			foreach (PlayerUnitData unit in battleSettingData_.__GetFriendBattleUnitDataList()) {
				if (unit == null) {
					continue;
				}
				UnitInfoForBattle copyInfo = MomoUtil.CreateCloneUnitInfo(battleSettingData_.__GetUnitMasterData()[unit.UnitId]);
				copyInfo.UserAbillitySetting(Define.TreasureFuncType.UNIT_ATTACK_SPEED_UP, GetFriendBattleSmalltreasureList());
				copyInfo.UserAbillitySetting(Define.TreasureFuncType.UNIT_COOL_TIME_DOWN, GetFriendBattleSmalltreasureList());
				copyInfo.UserAbillitySetting(Define.TreasureFuncType.UNIT_HP_UP, GetFriendBattleSmalltreasureList());
				copyInfo.UserAbillitySetting(Define.TreasureFuncType.UNIT_MOVE_SPEED_UP, GetFriendBattleSmalltreasureList());
				copyInfo.UserAbillitySetting(Define.TreasureFuncType.UNIT_POWER_UP, GetFriendBattleSmalltreasureList());
				copyInfo.UserAbillitySetting(Define.TreasureFuncType.UNIT_RANGE_UP, GetFriendBattleSmalltreasureList());			
				copyInfo.SetUserData(unit.Level, unit.SpecialComposeCount, 1.0f);
				
				unit.SetUnitInfo(copyInfo);
			}
		}

		// Friend battles skip enemy setup; every other battle type needs enemy spawn info present.
		if (GetBattleType() != Define.BattleType.FRIEND_BATTLE) {
			foreach (EnemySpawnInfo enemy in battleSettingData_.__GetEnemiesSpawnInfo().enemiesSpawnInfo) {

                Define.BattleDifficulty battleDifficulty = battleSettingData_.GetStageBattleDifficulty();

                if (battleDifficulty == Define.BattleDifficulty.NORMAL)
                {
                    // Each branch writes the enemy's spawn level, a compose count of 0 and a
                    // multiplier of 1.0 straight into the shared master entry, so later reads of
                    // that unit id see these values.
                    battleSettingData_.__GetUnitMasterData()[enemy.idEnemy_].SetUserData(enemy.level_, 0, 1.0f);
                }
                else
                {
                    battleSettingData_.__GetUnitMasterData()[enemy.idEnemy_].SetUserData(enemy.level_, 0, 1.0f);
                }
			}
		}

	}

}
