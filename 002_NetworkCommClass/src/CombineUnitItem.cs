/*
 * One combine-material slot. SetCombineUnit links the slot to its inventory entry, shows the
 * unit's icon and a frame chosen by rarity. SetEmpty undoes this and tells the inventory entry to
 * unselect the unit. Both refresh the main panel's combine status. inventoryItem and
 * combineTargetUnit are set and cleared together, and a null unit marks the slot as empty.
 */
using UnityEngine;

public class CombineUnitItem : MonoBehaviour {
	private const string frame_back_name = "51_unit_frame_{0}_back";
	private const string frame_front_name = "51_unit_frame_{0}_front";
	public CharacterIconHelper iconHelper;


	private InventoryUnitForCombine inventoryItem;
	private PlayerUnitData combineTargetUnit;



	public int combineSlotIndex;

	public void SetCombineUnit(InventoryUnitForCombine item, PlayerUnitData unitData){
		inventoryItem = item;
		combineTargetUnit = unitData;

		// The inventory entry keeps a back-link to this slot.
		item.SetLinkCombineUnit(this);
		iconHelper.SetProfileTexture(item.GetUnitDataMain().UnitId);
		
		transform.FindChild("front").gameObject.SetActive(true);
		transform.FindChild("dragTip").gameObject.SetActive(false);

		// The frame comes from GetUnitDataMain rather than the unitData argument: rarity 1–3 uses
		// frame 1, 4 uses frame 2 and 5–6 uses frame 3.
		switch(item.GetUnitDataMain().GetUnitInfo().rare){
		case 1:
		case 2:
		case 3:
            GetComponent<UISprite>().spriteName = string.Format(frame_back_name, 1);
            transform.FindChild("front").GetComponent<UISprite>().spriteName = string.Format(frame_front_name, 1);
			break;
		case 4:
            GetComponent<UISprite>().spriteName = string.Format(frame_back_name, 2);
            transform.FindChild("front").GetComponent<UISprite>().spriteName = string.Format(frame_front_name, 2);
			break;
		case 5:
		case 6:
            GetComponent<UISprite>().spriteName = string.Format(frame_back_name, 3);
            transform.FindChild("front").GetComponent<UISprite>().spriteName = string.Format(frame_front_name, 3);
			break;
		}

		
		Singleton<CombineUnitSceneManager>.Instance.mainPanel.UpdateCombineStatusInfo();
	}

	public void SetEmpty(){
		if(inventoryItem != null){
			inventoryItem.UnSelectCombineUnit(combineTargetUnit);
		}
		
		inventoryItem = null;
		combineTargetUnit = null;
		
		iconHelper.SetEmpty();
		transform.FindChild("dragTip").gameObject.SetActive(true);
		
		GetComponent<UISprite>().spriteName = "51_unit_frame_0";
		transform.FindChild("front").gameObject.SetActive(false);


		Singleton<CombineUnitSceneManager>.Instance.mainPanel.UpdateCombineStatusInfo();
	}

	/// <summary>
	/// The unit is removed from the inventory entry before SetEmpty, which still sees inventoryItem
	/// and so also unselects it.
	/// </summary>
	public void CombineDestroy(){
		if(inventoryItem != null){
			inventoryItem.RemoveUnit(combineTargetUnit);
		}
		SetEmpty();
	}

	public void UnSelectCombineUnit(){
		// An empty slot ignores this call and the click below, so there is no status refresh.
		if(inventoryItem != null){
			inventoryItem.UnSelectCombineUnit(combineTargetUnit);
			SetEmpty();
		}
	}

	void OnClick(){
		UnSelectCombineUnit();
	}

	public PlayerUnitData GetUnitData(){
		return combineTargetUnit;
	}
	
}
