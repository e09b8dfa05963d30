// UserInfoManager: replacement of the game's missing player-state class (does the real work).
using UnityEngine;
using System;
using System.Collections.Generic;

// ユーザー情報の管理クラス
public class UserInfoManager : Singleton<UserInfoManager>
{
	// 端末・認証
	private string deviceUniqueIdentifier_;
	private string accessToken_;
	private string playerId_;
	private string nickname_;
	private string publicCode_;
	private string facebookId_;

	// レベル・経験値
	private int level_;
	private int exp_;
	private List<int> userExpTable_ = new List<int>();

	// 通貨
	private int coin_;
	private int freeCoin_;
	private int seal_;
	private int freeSeal_;

	// 体力・チケット
	private int heart_;
	private int raidHeart_;
	private int clearTicket_;

	// Remaining seconds as last received, and the realtimeSinceStartup when they were set.
	private int leftHeartChargeSec_;
	private float leftHeartChargeSetTime_;
	private int leftRaidHeartChargeSec_;
	private float leftRaidHeartChargeSetTime_;
	private int remainMonthlyTicketSec_;
	private float remainMonthlyTicketSetTime_;

	// ブースター (BoosterSec is a snapshot; callers subtract the time since boosterTimeStamp_)
	private int boosterSec_;
	private string boosterCategory_;
	/// <summary>
	/// The stamp starts when the manager is created, and setting BoosterSec does not touch it, so
	/// whoever sets BoosterSec also has to reset this field for the subtraction to hold.
	/// </summary>
	public DateTime boosterTimeStamp_ = DateTime.Now;

	// 進行
	private int currentStage_;
	private int tutorialStep_;
	private int profileUnitId_;
	private Dictionary<int, Define.BattleDifficulty> stageClearInfo_ = new Dictionary<int, Define.BattleDifficulty>();

	// ユニット・編成
	private Dictionary<long, PlayerUnitData> unitList_ = new Dictionary<long, PlayerUnitData>();
	/// <summary>
	/// Unit ids (not unique ids) the player has ever owned. AddUnitCollection keeps them free of
	/// duplicates, and the collection is not changed when a unit is removed from the inventory.
	/// </summary>
	private List<int> unitCollection_ = new List<int>();
	private List<PlayerTeamData> myTeamList_ = new List<PlayerTeamData>();
	/// <summary>
	/// Public and not range-checked. An index outside the team list makes GetMyTeam() return null
	/// instead of throwing.
	/// </summary>
	public int currentEquipTeamIndex = 0;
	private int teamCapacity_;

	// アイテム・お宝・強化
	private Dictionary<Define.SkillItemIndex, int> itemList_ = new Dictionary<Define.SkillItemIndex, int>();
	private List<int> treasureList_ = new List<int>();
	/// <summary>
	/// An upgrade type with no entry reads as level 0 in GetUpgradeLevel.
	/// </summary>
	private Dictionary<Define.PlayerUpgradeType, int> upgradeLevel_ = new Dictionary<Define.PlayerUpgradeType, int>();

	// 友達・ヘルパー
	private List<FriendInfo> friendList_ = new List<FriendInfo>();
	private List<HelperInfo> helperList_ = new List<HelperInfo>();

	protected override void OnAwake()
	{
		// DontDestroyOnLoad keeps this manager's object alive across scene loads, so the player
		// state survives scene changes. Singleton.Awake calls OnAwake only for the live instance,
		// after any duplicate has already removed itself.
		DontDestroyOnLoad(this);
		base.OnAwake();
	}

#region Account
	public string DeviceUniqueIdentifier
	{
		get
		{
			// An unset or empty stored id falls back to the device's own identifier, so assigning
			// null or "" brings that fallback back.
			if(string.IsNullOrEmpty(deviceUniqueIdentifier_))
			{
				return SystemInfo.deviceUniqueIdentifier;
			}
			return deviceUniqueIdentifier_;
		}
		set{ deviceUniqueIdentifier_ = value; }
	}

	public string AccessToken
	{
		get{ return accessToken_; }
		set{ accessToken_ = value; }
	}

	public string PlayerId
	{
		get{ return playerId_; }
		set{ playerId_ = value; }
	}

	public string Nickname
	{
		get{ return nickname_; }
		set{ nickname_ = value; }
	}

	public string PublicCode
	{
		get{ return publicCode_; }
		set{ publicCode_ = value; }
	}

	public string FacebookId
	{
		get{ return facebookId_; }
		set{ facebookId_ = value; }
	}

	public int Level
	{
		get{ return level_; }
		set{ level_ = value; }
	}

	public int Exp
	{
		get{ return exp_; }
		set{ exp_ = value; }
	}

	// Entry i is the total exp needed for level i + 1.
	public void SetUserExpTable(List<int> table)
	{
		userExpTable_ = table;
	}

	public List<int> GetUserExpTable()
	{
		return userExpTable_;
	}

	public int TutorialStep
	{
		get{ return tutorialStep_; }
		set{ tutorialStep_ = value; }
	}

	public int ProfileUnitId
	{
		get{ return profileUnitId_; }
		set{ profileUnitId_ = value; }
	}
#endregion

#region Currency
	public int Coin
	{
		get{ return coin_; }
		set{ coin_ = value; }
	}

	public int FreeCoin
	{
		get{ return freeCoin_; }
		set{ freeCoin_ = value; }
	}

	/// <summary>
	/// The two balances are summed on each read, for example coin 100 and free coin 20 give 120;
	/// nothing is stored.
	/// </summary>
	public int TotalCoin
	{
		get{ return coin_ + freeCoin_; }
	}

	public int Seal
	{
		get{ return seal_; }
		set{ seal_ = value; }
	}

	public int FreeSeal
	{
		get{ return freeSeal_; }
		set{ freeSeal_ = value; }
	}

	public int TotalSeal
	{
		get{ return seal_ + freeSeal_; }
	}
#endregion

#region Heart, ticket, booster
	public int Heart
	{
		get{ return heart_; }
		set{ heart_ = value; }
	}

	public int RaidHeart
	{
		get{ return raidHeart_; }
		set{ raidHeart_ = value; }
	}

	public int ClearTicket
	{
		get{ return clearTicket_; }
		set{ clearTicket_ = value; }
	}

	// The three counters below are live: they fall by one each real second after being set and
	// stop at 0.
	public int LeftHeartChargeSec
	{
		get{ return CountDown(leftHeartChargeSec_, leftHeartChargeSetTime_); }
		set
		{
			leftHeartChargeSec_ = value;
			// realtimeSinceStartup keeps advancing while Time.timeScale is 0, so the countdown
			// keeps running during dialog or battle pauses set through TimeScaleController.
			leftHeartChargeSetTime_ = Time.realtimeSinceStartup;
		}
	}

	public int LeftRaidHeartChargeSec
	{
		get{ return CountDown(leftRaidHeartChargeSec_, leftRaidHeartChargeSetTime_); }
		set
		{
			leftRaidHeartChargeSec_ = value;
			leftRaidHeartChargeSetTime_ = Time.realtimeSinceStartup;
		}
	}

	public int RemainMonthlyTicketSec
	{
		get{ return CountDown(remainMonthlyTicketSec_, remainMonthlyTicketSetTime_); }
		set
		{
			remainMonthlyTicketSec_ = value;
			remainMonthlyTicketSetTime_ = Time.realtimeSinceStartup;
		}
	}

	private int CountDown(int sec, float setTime)
	{
		// Elapsed real time is truncated to whole seconds. For example, 300 set at 10.0 and read
		// at 75.6 gives 300 - 65 = 235. A read more than 300 seconds later gives a negative value,
		// which is clamped to 0.
		int left = sec - (int)(Time.realtimeSinceStartup - setTime);
		return left > 0 ? left : 0;
	}

	public int BoosterSec
	{
		get{ return boosterSec_; }
		set{ boosterSec_ = value; }
	}

	public string BoosterCategory
	{
		get{ return boosterCategory_; }
		set{ boosterCategory_ = value; }
	}

	// 体力の再取得 (player_heart/)。The answer overwrites both hearts and their charge times.
	public void SendHeartCheck()
	{
		APIPlayerHeartReq req = new APIPlayerHeartReq();
		// The answer arrives later in ResponseHeartCheck, so Heart and the charge timers keep
		// their old values until then.
		NetworkProcesser.SendProcess("player_heart/", req, ResponseHeartCheck, false);
	}

	private void ResponseHeartCheck(WWW response)
	{
		APIPlayerHeartRes res = NetworkProcesser.RecvProcess<APIPlayerHeartRes>(response);
		// Only a successful answer with at least one field entry is applied, and only its first
		// entry is read. Any other answer leaves all four values as they were.
		if(res.result == (int)ResponseCode.SUCCESS && res.field != null && res.field.Count > 0)
		{
			Heart = res.field[0].heart;
			// Assigning through the properties, not the fields, also restamps each countdown's
			// start time to now.
			LeftHeartChargeSec = res.field[0].next_recovery_sec;
			RaidHeart = res.field[0].raid_heart;
			LeftRaidHeartChargeSec = res.field[0].raid_next_recovery_sec;
		}
	}
#endregion

#region Stage
	public int CurrentStage
	{
		get{ return currentStage_; }
		set{ currentStage_ = value; }
	}

	public void ClearStageClearInfo()
	{
		stageClearInfo_.Clear();
	}

	// Keeps the highest difficulty cleared per stage.
	public void AddStageClearInfo(int stageId, Define.BattleDifficulty difficulty)
	{
		Define.BattleDifficulty now;
		// With HARD (2) stored, a later NORMAL (1) clear is dropped and VERY_HARD (3) replaces it.
		// The first clear of a stage is always stored.
		if(stageClearInfo_.TryGetValue(stageId, out now) && (int)now >= (int)difficulty)
		{
			return;
		}
		stageClearInfo_[stageId] = difficulty;
	}

	// Highest difficulty cleared; 0 when the stage has not been cleared.
	public Define.BattleDifficulty GetStageClearInfo(int stageId)
	{
		Define.BattleDifficulty difficulty;
		if(stageClearInfo_.TryGetValue(stageId, out difficulty))
		{
			return difficulty;
		}
		// 0 is not a named difficulty (NORMAL is 1), so callers can tell "never cleared" apart
		// from any real clear.
		return (Define.BattleDifficulty)0;
	}
#endregion

#region Unit
	public void ClearUnit()
	{
		unitList_.Clear();
	}

	// A unit with the same unique id is replaced. A newly obtained unit is also entered in the
	// collection unless bCollection is false.
	public void AddUnit(PlayerUnitData data, bool bCollection = true)
	{
		// The indexer replaces any unit already stored under this unique id, while the collection
		// is keyed by unit id. Two copies of the same unit therefore add one collection entry.
		unitList_[data.UniqueID] = data;
		if(bCollection)
		{
			AddUnitCollection(data.UnitId);
		}
	}

	public void RemoveUnit(PlayerUnitData data)
	{
		// Only the inventory entry goes. Teams that list this unique id and the collection keep
		// it.
		unitList_.Remove(data.UniqueID);
	}

	public PlayerUnitData GetMyInventoryUnit(long uniqueId)
	{
		PlayerUnitData data;
		if(unitList_.TryGetValue(uniqueId, out data))
		{
			return data;
		}
		return null;
	}

	public Dictionary<long, PlayerUnitData> GetAllUnitList()
	{
		// This is the stored dictionary itself, so changes a caller makes to it change the
		// inventory.
		return unitList_;
	}

	public void ClearUnitCollection()
	{
		unitCollection_.Clear();
	}

	public void AddUnitCollection(int unitId)
	{
		if(!unitCollection_.Contains(unitId))
		{
			unitCollection_.Add(unitId);
		}
	}

	public bool CheckUnitCollection(int unitId)
	{
		return unitCollection_.Contains(unitId);
	}
#endregion

#region Team
	public void ClearMyTeam()
	{
		myTeamList_.Clear();
	}

	public void AddMyTeam(PlayerTeamData team)
	{
		// No duplicate check is made. RemoveMyTeam removes only the first entry equal to the given
		// team.
		myTeamList_.Add(team);
	}

	public void RemoveMyTeam(PlayerTeamData team)
	{
		myTeamList_.Remove(team);
	}

	public void SetMyTeam(int index, PlayerTeamData team)
	{
		// An index outside the list is ignored, so this can replace a team but never append one.
		if(index >= 0 && index < myTeamList_.Count)
		{
			myTeamList_[index] = team;
		}
	}

	public int GetMyTeamCount()
	{
		return myTeamList_.Count;
	}

	// The equipped team.
	public PlayerTeamData GetMyTeam()
	{
		return GetMyTeam(currentEquipTeamIndex);
	}

	public PlayerTeamData GetMyTeam(int index)
	{
		if(index >= 0 && index < myTeamList_.Count)
		{
			return myTeamList_[index];
		}
		return null;
	}

	public void SetMyTeamIndex(int index)
	{
		// Out-of-range values are stored as given. The equipped team then reads as null until a
		// valid index is set.
		currentEquipTeamIndex = index;
	}

	public int TeamCapacity
	{
		get{ return teamCapacity_; }
		set{ teamCapacity_ = value; }
	}

	// True when any team holds this unit.
	public bool IsEquipedUnit(PlayerUnitData data)
	{
		foreach(PlayerTeamData team in myTeamList_)
		{
			// Null team entries are skipped, and the search stops at the first team holding the
			// unit's unique id.
			if(team != null && team.myTeamUnitListByUniqueId.Contains(data.UniqueID))
			{
				return true;
			}
		}
		return false;
	}
#endregion

#region Item, treasure, upgrade
	public void SetItemsUser(Define.SkillItemIndex index, int count)
	{
		itemList_[index] = count;
	}

	public void AddItemsUser(Define.SkillItemIndex index, int count)
	{
		// A missing entry counts as 0, so adding 3 to an item never held stores 3.
		itemList_[index] = GetItemCount(index) + count;
	}

	public void UseItem(Define.SkillItemIndex index)
	{
		int count = GetItemCount(index);
		// The count never goes below 0. Using an item the player has none of changes nothing, and
		// no entry is created.
		if(count > 0)
		{
			itemList_[index] = count - 1;
		}
	}

	public int GetItemCount(Define.SkillItemIndex index)
	{
		int count;
		if(itemList_.TryGetValue(index, out count))
		{
			return count;
		}
		return 0;
	}

	public void ClearTreasure()
	{
		treasureList_.Clear();
	}

	public void AddTreasure(int smallTreasureId)
	{
		// Treasure ids are kept unique, so adding one twice leaves a single entry.
		if(!treasureList_.Contains(smallTreasureId))
		{
			treasureList_.Add(smallTreasureId);
		}
	}

	public bool IsHaveTreasure(int smallTreasureId)
	{
		return treasureList_.Contains(smallTreasureId);
	}

	public List<int> GetTreasureList()
	{
		return treasureList_;
	}

	public void SetUpgradeLevel(Define.PlayerUpgradeType type, int level)
	{
		upgradeLevel_[type] = level;
	}

	public int GetUpgradeLevel(Define.PlayerUpgradeType type)
	{
		int level;
		if(upgradeLevel_.TryGetValue(type, out level))
		{
			return level;
		}
		return 0;
	}
#endregion

#region Friend, helper
	public void SetFriendList(List<FriendInfo> list)
	{
		// The list passed in is kept as given, not copied, and the lookups below read it directly.
		friendList_ = list;
	}

	public List<FriendInfo> GetFriendList()
	{
		return friendList_;
	}

	public FriendInfo GetFriendInfo(string playerId)
	{
		foreach(FriendInfo info in friendList_)
		{
			// This is a linear search by player id that returns the first match. IsFriend,
			// RemoveFriend and both photo getters all depend on it.
			if(info.friendId_ == playerId)
			{
				return info;
			}
		}
		return null;
	}

	public bool IsFriend(string playerId)
	{
		return GetFriendInfo(playerId) != null;
	}

	public void RemoveFriend(string playerId)
	{
		FriendInfo info = GetFriendInfo(playerId);
		if(info != null)
		{
			friendList_.Remove(info);
		}
	}

	// The friend's profile unit photo; null when the player is not a friend.
	public Texture GetFriendPhoto(string playerId)
	{
		FriendInfo info = GetFriendInfo(playerId);
		if(info == null)
		{
			return null;
		}
		return UnitPhoto.GetProfilePhoto(info.profileUnitId_);
	}

	public Texture GetFriendPhotoCornerRound(string playerId)
	{
		FriendInfo info = GetFriendInfo(playerId);
		if(info == null)
		{
			return null;
		}
		// This gives the same null-when-not-a-friend result as GetFriendPhoto, but the texture
		// comes from the round-corner cache, keyed by the friend's profile unit id.
		return Singleton<CustomTextureCacheManager>.Instance.GetUnitProfileTextureRoundCorner(info.profileUnitId_);
	}

	public void SetHelperList(List<HelperInfo> list)
	{
		// The helper list is replaced whole, so helpers from an earlier list are not kept.
		helperList_ = list;
	}

	public List<HelperInfo> GetHelperList()
	{
		return helperList_;
	}
#endregion
}
