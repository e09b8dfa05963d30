/*
 * Builds and manages one team row in the team editor. InitPlayerTeam clones the rangersGrid
 * template into a sibling grid and fills it with one TeamEditPlayerUnitItem per team slot. Every
 * later query and edit walks that grid's children in order, treating child i as slot i of the
 * PlayerTeamData. Unit edits live in the items until ApplyChangedTeamData writes them back, while
 * leader edits go through currentLeaderSlot and are compared against originalLeaderSlot.
 */
using UnityEngine;
using System.Collections.Generic;

public class TeamEditPlayerTeamItem : MonoBehaviour {

	public UIGrid rangersGrid;
	UIGrid uiItemGrid;
	public GameObject lobbyUnitItemPrefab;

	public int teamIndex;

	PlayerTeamData teamData;

	int originalLeaderSlot;
	int currentLeaderSlot;

	/// <summary>
	/// Items in creation order; only the list-based UpdateTeam indexes this list, and every other
	/// method reads the grid's children instead.
	/// </summary>
	List<TeamEditPlayerUnitItem> childItemList = new List<TeamEditPlayerUnitItem>();

	public void InitPlayerTeam (int teamindex, PlayerTeamData data,  bool bCreateEmptySlot = false) 
	{
		teamData = data;
		teamIndex = teamindex;

		originalLeaderSlot = data.GetLeaderSlot (true);
		currentLeaderSlot = originalLeaderSlot;

		// The template grid is copied rather than filled, and the copy takes the template's parent
		// and local position so it sits where the template does.
		GameObject obj = Instantiate(rangersGrid.gameObject ) as GameObject;
		uiItemGrid = obj.GetComponent <UIGrid >();
		uiItemGrid.transform.parent = rangersGrid.transform.parent;
		uiItemGrid.transform.localPosition = rangersGrid.transform.localPosition;
		uiItemGrid.transform.localScale = Vector3.one;

		childItemList.Clear ();
		// slotcount advances for every entry, skipped nulls included, so names and slot indices
		// keep the team list's positions; e.g. [A, null, B] without empty slots gives items for
		// slots 0 and 2 only.
		int slotcount = -1;
		foreach (PlayerUnitData unitdata in teamData.GetMyTeamList()) 
		{
			slotcount++;
			if( (unitdata == null) && (bCreateEmptySlot == false ) )
				continue;

	        GameObject go = Instantiate(lobbyUnitItemPrefab) as GameObject;
			go.name = "lobby_unit_teamIndex_" + teamindex + "_slot_"+slotcount;
			TeamEditPlayerUnitItem itemScript = go.GetComponent<TeamEditPlayerUnitItem>();
			childItemList.Add (itemScript);
			itemScript.InitPlayerUnit(slotcount, this, unitdata, rangersGrid);
	        go.transform.parent = uiItemGrid.transform;
	        go.transform.localPosition = Vector3.zero;
	        go.transform.localScale = Vector3.one;
		}

		uiItemGrid.repositionNow = true;
		rangersGrid.repositionNow = true;
	}

	public void LockTeam()
	{
		// Locking goes through SetLockObject(true), which empties each slot and so writes empty
		// entries back into the team data.
		for(int i=0;i<uiItemGrid.transform.childCount;i++)
		{
			uiItemGrid.transform.GetChild(i).GetComponent<TeamEditPlayerUnitItem>().SetLockObject (true);
		}
	}
	public void UnLockTeam()
	{
		for(int i=0;i<uiItemGrid.transform.childCount;i++)
		{
			uiItemGrid.transform.GetChild(i).GetComponent<TeamEditPlayerUnitItem>().SetLockObject (false);
		}
	}
	public List<long> GetTeamUnitListByUniqueID()
	{
		List<long> list = new List<long> ();

		for(int i=0;i<uiItemGrid.transform.childCount;i++)
		{
			PlayerUnitData data = uiItemGrid.GetChild(i).GetComponent<TeamEditPlayerUnitItem>().GetUnitData ();

			if(data != null)
			{
				list.Add (data.UniqueID);
			}
			else 
			{
				list.Add (0);
			}
		}
		return list;
	}
	public bool IsTeamChanged()
	{
		for(int i=0;i<uiItemGrid.transform.childCount;i++)
		{
			// Each item compares its unit with the one it was initialised with;
			// ApplyChangedTeamData resets only the leader baseline, not these per-item ones.
			bool bChanged = uiItemGrid.GetChild(i).GetComponent<TeamEditPlayerUnitItem>().IsChanged ();
			if(bChanged == true)
			{
				return true;
			}
		}
		
		if ( currentLeaderSlot != originalLeaderSlot ) {
			return true;
		}
		return false;
	}
	public void UpdateLeader()
	{
		for(int i=0;i<uiItemGrid.transform.childCount;i++)
		{
			// Only the current leader slot can show the leader box, and only while it holds a
			// unit; every other slot is cleared.
			if(currentLeaderSlot == i)
			{
				PlayerUnitData data = uiItemGrid.transform.GetChild(i).GetComponent<TeamEditPlayerUnitItem>().GetUnitData ();
				if(data != null)
				{
					uiItemGrid.transform.GetChild(i).GetComponent<TeamEditPlayerUnitItem>().leaderBox.SetActive(true);
				}
				else
				{
					uiItemGrid.transform.GetChild(i).GetComponent<TeamEditPlayerUnitItem>().LeaderReset ();
				}
			}
			else
			{
				uiItemGrid.transform.GetChild(i).GetComponent<TeamEditPlayerUnitItem>().LeaderReset ();
			}
		}
	}

	public void SetLeaderIndex(int slotIndex)
	{
		teamData.SetLeaderSlot (slotIndex);
		currentLeaderSlot = slotIndex;
		UpdateLeader ();
	}
	public int GetLeaderCurrentLeaderIndex()
	{
		return currentLeaderSlot;
	}
	public void AutoLeaderSetting()
	{
		// Picks the first occupied slot in grid order; if all are empty, currentLeaderSlot keeps
		// its old value. SetLeader's default plays the leader effect and sound.
		for(int i=0;i<uiItemGrid.transform.childCount;i++)
		{
			if(uiItemGrid.transform.GetChild(i).GetComponent<TeamEditPlayerUnitItem>().GetUnitData () != null)
			{
				currentLeaderSlot = i;
				uiItemGrid.transform.GetChild(i).GetComponent<TeamEditPlayerUnitItem>().SetLeader ();
				break;
			}
		}
		UpdateLeader ();
	}
	public void ApplyChangedTeamData()
	{
		for(int i=0;i<uiItemGrid.transform.childCount;i++)
		{
			PlayerUnitData data = uiItemGrid.GetChild(i).GetComponent<TeamEditPlayerUnitItem>().GetUnitData ();
			
			if(data != null)
			{
				teamData.SetTeamUnit(i, data.UniqueID);
			}
			else
			{
				teamData.SetTeamUnitEmplty (i);
			}
		}

		// Resetting the baseline stops IsTeamChanged from reporting a leader change after the
		// commit.
		originalLeaderSlot  = currentLeaderSlot;
		teamData.SetLeaderSlot (currentLeaderSlot);
	}
	public int GetTeamUnitCount()
	{
		int teamCount = 0;
		for(int i=0;i<uiItemGrid.transform.childCount;i++)
		{
			PlayerUnitData data = uiItemGrid.GetChild(i).GetComponent<TeamEditPlayerUnitItem>().GetUnitData ();
			if(data != null)
			{
				teamCount++;
			}
		}
		return teamCount;
	}
	public void UpdateTeam(List < PlayerUnitData > teamUnitList, int leaderslotindex)
	{             
		// teamUnitList is indexed into childItemList, so it must not be longer than the items
		// created. A null entry empties the slot, which commits through SetEmptyItem.
		for (int i=0; i<teamUnitList.Count; i++) 
		{
			if(teamUnitList[i] == null)
			{
				childItemList[i].SetEmptyItem ();
			}
			else
			{
				childItemList[i].ChangeUnit (teamUnitList[i]);
				// The leader is set only when its slot received a unit; SetLeader(false) skips the
				// effect, and that unit's UnitId becomes the profile unit.
				if(leaderslotindex == i)
				{
					childItemList[i].SetLeader(false);
					Singleton<UserInfoManager>.Instance.ProfileUnitId = childItemList[i].GetUnitData().UnitId;
				}
			}
		}
		
		ApplyChangedTeamData ();
	}
	public void UpdateTeam(List < long > checkedList )
	{
		// First pass: empty every slot whose unit is not in checkedList.
		for(int i=0;i<uiItemGrid.transform.childCount;i++)
		{
			TeamEditPlayerUnitItem script = uiItemGrid.GetChild(i).GetComponent<TeamEditPlayerUnitItem>();
			if(script.GetUnitData () != null)
			{
				if(checkedList.Contains (script.GetUnitData().UniqueID) == false)
				{
					script.SetEmptyItem ();
				}
			}
		}
		
		// change list
		List<TeamEditPlayerUnitItem> changeItemList = new List<TeamEditPlayerUnitItem> ();
		List < long > copyChekcedList = new List<long> (checkedList);
		// Second pass: collect the now-free slots in grid order and strike each checked ID already
		// placed. Example: slots [A, B, empty] with checkedList [B, C]: A was emptied, free slots
		// are 0 and 2, the copy leaves [C], and C fills slot 0.
		for(int i=0;i<uiItemGrid.transform.childCount;i++)
		{
			TeamEditPlayerUnitItem script = uiItemGrid.GetChild(i).GetComponent<TeamEditPlayerUnitItem>();
			if(script.GetUnitData () != null)
			{
				if(checkedList.Contains (script.GetUnitData().UniqueID) == false)
				{
					changeItemList.Add (script);
				}
				else
				{
					copyChekcedList.Remove( script.GetUnitData().UniqueID );
				}
			}
			else
			{
				changeItemList.Add (script);
			}
		}
		
		foreach(long uniqueID in copyChekcedList)
		{
			// More IDs than free slots: the rest are dropped after logging.
			if(changeItemList.Count <= 0)
			{
				Debug.LogError ("changed count invalid");
				break;
			}
			changeItemList[0].ChangeUnit (Singleton<UserInfoManager>.Instance.GetMyInventoryUnit(uniqueID));
			changeItemList.RemoveAt (0);
		}
	}

	public PlayerTeamData GetTeamData()
	{
		return teamData;
	}
	public List<PlayerUnitData> GetCurrentUnitList()
	{
		List<PlayerUnitData> list = new List<PlayerUnitData> ();
		for(int i=0;i<uiItemGrid.transform.childCount;i++)
		{
			list.Add(uiItemGrid.transform.GetChild(i).GetComponent<TeamEditPlayerUnitItem>().GetUnitData ());
		}
		
		return list;
	}
	// Update is called once per frame
	void Update () {
	
	}
}
