/*
 * Holds the fixed combine-material slots and answers questions about them: which units are set,
 * the total exp and gold cost, how many copies of the main unit are included, and whether the main
 * unit would reach its level cap. The main unit comes from
 * GlobalSceneDataManager.combineMainUnitData, which these methods expect to be set. SetCombineUnit
 * checks for duplicates and the level cap before filling the first empty slot.
 */
using UnityEngine;
using System.Collections.Generic;


public class CombineUnitContainer : MonoBehaviour {
	public CombineUnitItem[] combineUnitList;


	/// <summary>
	/// Two passes put the materials with the main unit's UnitId ahead of all others, keeping slot
	/// order inside each group. Empty slots are skipped.
	/// </summary>
	public List<PlayerUnitData> GetCombineUnitDataList(){
		List<PlayerUnitData> dataList = new List<PlayerUnitData>();

		
        GlobalSceneDataManager manager = Singleton<GlobalSceneDataManager>.Instance;

        foreach (CombineUnitItem item in this.combineUnitList)
        {
            if (item.GetUnitData() != null && manager.combineMainUnitData.UnitId == item.GetUnitData().UnitId)
            {
                dataList.Add(item.GetUnitData());
            }
        }

        foreach (CombineUnitItem item in this.combineUnitList)
        {
            if (item.GetUnitData() != null && manager.combineMainUnitData.UnitId != item.GetUnitData().UnitId)
            {
                dataList.Add(item.GetUnitData());
            }
        }

		return dataList;
	}



	public void RemoveCombineUnit(PlayerUnitData data){
		foreach(CombineUnitItem item in this.combineUnitList){
			// Slots are matched by reference, and only the first match is cleared.
			if(item.GetUnitData() == data){
				item.CombineDestroy();
				break;
			}
		}
	}

	public void UnCheckedCombineUnit(PlayerUnitData data){
		foreach(CombineUnitItem item in this.combineUnitList){
			if(item.GetUnitData() == data){
				item.UnSelectCombineUnit();
				break;
			}
		}
	}
	
	public int GetCombineUnitExpAll(){
		int expAll = 0;

		// Every slot, including empty ones, goes to GetCompositionExp along with the current event
		// rate.
		foreach(CombineUnitItem item in combineUnitList){
			expAll += Singleton<UnitInfoManager>.Instance.GetCompositionExp(item.GetUnitData(), 
			                                                                ((CombineUnitSceneManager)Singleton<CombineUnitSceneManager>.Instance).GetCombineEventRate());
		}

		return expAll;
	}

	public int GetCombinePriceAll(){
		int moneyAll = 0;

		foreach(CombineUnitItem item in combineUnitList){

			if(item.GetUnitData() != null){
				// The cost is 100 gold per material level, so Lv3 and Lv10 materials cost 1300.
				int num = item.GetUnitData().Level * 100;
				moneyAll += num;
			}

		}
		return moneyAll;
	}


	public void RemoveCombineUnitAll(){
		foreach(CombineUnitItem item in combineUnitList){
			item.CombineDestroy();
		}
	}

	/// <summary>
	/// Materials with the same UnitId as the main unit count as special composes.
	/// </summary>
	public int GetContainSpecialComposeUnitCount()
    {
		int count = 0;
		foreach(CombineUnitItem item in combineUnitList)
        {
			if(item.GetUnitData() != null && item.GetUnitData().UnitId == Singleton<GlobalSceneDataManager>.Instance.combineMainUnitData.UnitId)
            {
				count ++;
            }
        }
		return count;
    }
	
    /// <summary>
    /// Predicts the level reached by the main unit's exp plus all slotted exp. When targetUnitId is
    /// the main unit's, the candidate is counted as one more special compose. The count is clamped
    /// to 0–4, so the cap is at most max_level+20; for example, max 50 with count 4 returns true
    /// once the predicted level is 70.
    /// </summary>
    public bool IsCombineTargetLevelMax(int targetUnitId = -1)
	{
		PlayerUnitData targetUnit = Singleton<GlobalSceneDataManager>.Instance.combineMainUnitData;
		
		int combineExp = ((CombineUnitSceneManager)Singleton<CombineUnitSceneManager>.Instance).combineUnitContainer.GetCombineUnitExpAll();
		
		// Only materials already in slots add exp here, not the candidate's exp.
		int currentExp = Singleton<GlobalSceneDataManager>.Instance.combineMainUnitData.Exp + combineExp;
		int currentLv = Singleton<UnitInfoManager>.Instance.GetUnitLevel(currentExp);
        int count = 0;
        if (targetUnit.UnitId == targetUnitId)
        {
            count = Mathf.Clamp(targetUnit.SpecialComposeCount + GetContainSpecialComposeUnitCount() + 1, 0, 4);
        }
        else
        {
		count = Mathf.Clamp(targetUnit.SpecialComposeCount + GetContainSpecialComposeUnitCount(), 0, 4);
        }
        Debug.Log(count);
		if (currentLv >= targetUnit.GetUnitInfo().max_level + count * 5)
		{
			return true;	
		}

		return false;
	}
	
	public bool SetCombineUnit(InventoryUnitForCombine combineUnit, PlayerUnitData data){
		if(data == null){
			return false;
		}

		foreach(CombineUnitItem item in combineUnitList){
			// A unit already placed, matched by UniqueID, reports success without changing
			// anything.
			if(item.GetUnitData() != null && item.GetUnitData().UniqueID == data.UniqueID){
				return true;
			}
		}



		if(IsCombineTargetLevelMax(data.UnitId))
        {
			Singleton<DialogManager>.Instance.AddDialog("DefaultOk" , "レベルがMAXだゾ", null, Dialog.Option.NONE);	
			return false;
		}
		



		// Returns false when every slot is taken.
		foreach(CombineUnitItem item in combineUnitList){
			if(item.GetUnitData() == null){
				item.SetCombineUnit(combineUnit, data);
				return true;
			}
		}

		return false;
	}


}
