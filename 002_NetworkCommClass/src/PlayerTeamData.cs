/*
 * A team of five slots kept as two parallel lists: unit unique ids, where 0 means empty, and the
 * matching PlayerUnitData resolved from the user's inventory. SetTeamUnit and SetTeamUnitEmplty
 * change the id list and then call UpdateMyTeam, which re-resolves the data entries and moves the
 * leader to the first filled slot if the leader's slot is now empty. GetMyTeamList returns the
 * live data list, not a copy. GetLeaderUnitID falls back to the first filled slot, or returns 1
 * when all slots are empty.
 */
using System.Collections.Generic;

public class PlayerTeamData
{
	public const int MAX_UNIT_SLOT = 5;

	public int teamId;
	int leaderSlotIndex;
	public List<long> myTeamUnitListByUniqueId;
	List<PlayerUnitData> myTeamUnitDataList;

	public PlayerTeamData(){
		myTeamUnitListByUniqueId = new List<long>();
		myTeamUnitDataList = new List<PlayerUnitData>();

		for(int i=0; i<MAX_UNIT_SLOT; i++) {
			myTeamUnitListByUniqueId.Add(0);
			myTeamUnitDataList.Add(null);
		}
	}

	public void UpdateMyTeam() {

		// Only changed entries are written: callers loop over this list while their slots refresh it,
		// and on this runtime any write ends such a loop.
		for (int i=0; i<MAX_UNIT_SLOT; i++) {
			// An id of 0 clears the data slot. An id not found in the inventory only logs and
			// leaves whatever data the slot held before.
			if(myTeamUnitListByUniqueId[i] == 0) {
				if(myTeamUnitDataList[i] != null) myTeamUnitDataList[i] = null;
			}else if(Singleton<UserInfoManager>.Instance.GetMyInventoryUnit(myTeamUnitListByUniqueId[i]) != null){
				if(myTeamUnitDataList[i] != Singleton<UserInfoManager>.Instance.GetMyInventoryUnit(myTeamUnitListByUniqueId[i])) myTeamUnitDataList[i] = Singleton<UserInfoManager>.Instance.GetMyInventoryUnit(myTeamUnitListByUniqueId[i]);
			}else{
				CLog.Log("can't team. not found inventoryUnit",CLog.LEVEL.NORMAL);
			}
		}
		
		// If every slot is empty, leaderSlotIndex keeps its old value.
		if (myTeamUnitDataList [leaderSlotIndex] == null) {
			for (int i = 0; i < myTeamUnitDataList.Count; i++) {
				if(myTeamUnitDataList[i]!=null)
				{
					leaderSlotIndex = i;
					break;
				}
			}
		}
	}

	public void SetTeamUnit(int slotIndex, long uniqueId) {
		// Indexes of 5 and above are logged and change nothing.
		if(slotIndex >= MAX_UNIT_SLOT) {
			CLog.Log("slotindex is invalid",CLog.LEVEL.ERROR);
			return;
		}
		myTeamUnitListByUniqueId[slotIndex] = uniqueId;

		
		UpdateMyTeam ();
	}
	/// <summary>
	/// This is neither range-checked nor resolved here. An empty leader slot is corrected later by
	/// UpdateMyTeam or GetLeaderSlot.
	/// </summary>
	public void SetLeaderSlot(int index)
	{
		leaderSlotIndex = index;
		CLog.Log("SetLeaderSlot - Leader slot : " + leaderSlotIndex ,CLog.LEVEL.NORMAL);
	}
	/// <summary>
	/// With bCheckNull false, the stored index is returned even when that slot is empty. Otherwise
	/// an empty leader slot moves to the first filled one and is stored: if slot 0 is empty and
	/// slots 1 and 3 are filled, the result is 1.
	/// </summary>
	public int GetLeaderSlot(bool bCheckNull = true)
	{
		if (bCheckNull && myTeamUnitDataList [leaderSlotIndex] == null) {
			for (int i = 0; i < myTeamUnitDataList.Count; i++) {
				if(myTeamUnitDataList[i]!=null)
				{
					leaderSlotIndex = i;
					break;
				}
			}
		}
		return leaderSlotIndex;
	}

	/// <summary>
	/// A missing uid returns 0, the same as slot 0. Passing 0 finds the first empty slot, since 0
	/// marks empty.
	/// </summary>
	public int GetSlotIndex(long unitUid) {
		for (int i=0; i<myTeamUnitListByUniqueId.Count; i++) {
			if(myTeamUnitListByUniqueId[i] == unitUid) {
				return i;
			}
		}
		
		CLog.Log("GetSlotIndex - Unit uid is null : " + leaderSlotIndex,CLog.LEVEL.ERROR);
		return 0;
	}

	/// <summary>
	/// Unlike GetLeaderSlot, this fallback does not store the slot it finds.
	/// </summary>
	public int GetLeaderUnitID()
	{
		if (myTeamUnitDataList [leaderSlotIndex] == null) {
			CLog.Log("leaderslot is null" ,CLog.LEVEL.ERROR);
			foreach(PlayerUnitData data in myTeamUnitDataList)
				if(data!=null)
					return data.UnitId;
			return 1;
		}

	
		return myTeamUnitDataList [leaderSlotIndex].UnitId;
	}

	public void SetTeamUnitEmplty(int slotIndex) {
		if(slotIndex >= MAX_UNIT_SLOT) {
			CLog.Log("slotindex is invalid",CLog.LEVEL.ERROR);
			return;
		}
		myTeamUnitListByUniqueId[slotIndex] = 0;
		UpdateMyTeam ();
	}
	public List<PlayerUnitData> GetMyTeamList() {
		return myTeamUnitDataList;
	}

	/// <summary>
	/// Only ids are checked, so a slot whose id has no inventory unit still counts as filled.
	/// </summary>
	public bool IsEmptyMember() {

		foreach (long unitUID in myTeamUnitListByUniqueId) {
			if(unitUID!=0)
				return false;
		}

		return true;
	}

	/// <summary>
	/// Only the upper bound is checked.
	/// </summary>
	public PlayerUnitData GetUnit(int slotindex) {

		if (slotindex >= myTeamUnitDataList.Count) {
			return null;
		} else {
			return myTeamUnitDataList[slotindex];
		}
	}

}
