/*
 * Builds one column of the team-setting inventory grid. InitInventoryCol adds an optional hazusu
 * button, one item per unit and empty placeholders, then has UIGrid reposition them. Update
 * deactivates the children while the column is far from the scroll panel's centre. EquipCheck and
 * DefaultItemSetting refresh each unit item's selectable state from lists held by
 * TeamSettingPanel. Culling works only if InitInventoryCol runs before Start, because Start reads
 * parentPanel_.
 */
using UnityEngine;
using System.Collections.Generic;

public class InventoryColObject : MonoBehaviour
{

	public GameObject inventoryUnitPrefab;
	public GameObject hazusuPrefab;
	public GameObject emptyPrefab;
	TeamSettingPanel parentPanel_ = null;
	UIScrollView parentScrollView_ = null;

	/// <summary>
	/// Minimum number of children a column shows; empty placeholders pad up to this count.
	/// </summary>
	private const int MAX_ROW_COUNT = 2;

	void Start()
	{
		// If InitInventoryCol has not run yet, parentScrollView_ stays null and Update never
		// culls.
		if (parentPanel_ != null)
			parentScrollView_ = parentPanel_.inventoryGrid.transform.parent.GetComponent<UIScrollView>();
	}

	void Update()
	{
		if (parentScrollView_ == null)
			return;

		Vector3[] corners = parentScrollView_.panel.worldCorners;
		// Corners 0 and 2 are opposite corners of the panel, so their midpoint is the panel centre
		// in world space.
		Vector3 middlePos = (corners[2] + corners[0]) * 0.5f;

		// The limit is 80% of the panel's view width, compared with the centre's x in this
		// column's local space. For example, with a 1000-wide view, children are hidden once the
		// centre is more than 800 to either side.
		float offset = parentScrollView_.panel.GetViewSize().x * 0.8f;

		if (this.transform.InverseTransformPoint(middlePos).x > offset)
		{
			NGUITools.SetActiveChildren(this.gameObject, false);
		}
		else if (this.transform.InverseTransformPoint(middlePos).x < -offset)
		{
			NGUITools.SetActiveChildren(this.gameObject, false);
		}
		else
		{
			NGUITools.SetActiveChildren(this.gameObject, true);
		}
    }
		
    public void InitInventoryCol(int colNumber, TeamSettingPanel parentPanel, List<PlayerUnitData> unitList, TeamSettingPanel.INVENTORY_SORT_TYPE sorttype, bool bWithHazusuItem = false)
    {
		parentPanel_ = parentPanel;

		if (bWithHazusuItem) {
			GameObject hazusu = NGUITools.AddChild (this.gameObject, hazusuPrefab);
			hazusu.GetComponent<TeamEditHazusuButton> ().InitItem (parentPanel);
		}

		int col = 1;
		foreach (PlayerUnitData unit in unitList)
		{
			GameObject inventoryUnit = NGUITools.AddChild(this.gameObject, inventoryUnitPrefab);
			// Names use a 1-based column and row number, so the first unit of colNumber 0 is named
			// "team_edit_inventory_1_1".
			inventoryUnit.GetComponent<TeamEditInventoryUnitItem>().InitUnitScrollItem(string.Format("team_edit_inventory_{0}_{1}", colNumber+1, col++), parentPanel, unit);
        }

		// The child count includes the hazusu button. With no children, two empties are added;
		// with one child, one is added; with two or more, none.
		if (this.gameObject.transform.childCount < MAX_ROW_COUNT+1) {

			int emptyCnt = MAX_ROW_COUNT - this.gameObject.transform.childCount;
			for (int i = 0; i < emptyCnt; i++) {
				GameObject empty = NGUITools.AddChild(this.gameObject, emptyPrefab);
			}

		}

        this.GetComponent<UIGrid>().repositionNow = true;
    }

	public void EquipCheck(List<long> checklist)
	{
		for (int i = 0; i < this.transform.childCount; i++) {
			TeamEditInventoryUnitItem item = this.transform.GetChild (i).GetComponent<TeamEditInventoryUnitItem> ();
			if (item == null || item.GetUnitData()==null)
				continue;

			// Units in the checklist are shown as equipped. Other units are blocked with
			// "text_select_no" when a checked unit shares their UnitId. The exception is when the
			// unit currently being changed has that same UnitId.
			if (checklist.Contains (item.GetUnitData().UniqueID)) {
				item.EquipSetting ();
				item.SelectAbleSetting (false, "text_used");
			} else {
				item.UnEquipSetting ();
				item.SelectAbleSetting (true, "text_used");
					
				foreach (long id in checklist) {					
					if (Singleton<UserInfoManager>.Instance.GetMyInventoryUnit(id).UnitId == item.GetUnitData().UnitId) {																		
						if (parentPanel_.GetCurrentChangeUnitBase () != null && parentPanel_.GetCurrentChangeUnitBase ().GetUnitData () != null) {
							if (parentPanel_.GetCurrentChangeUnitBase ().GetUnitData ().UnitId != item.GetUnitData ().UnitId) {
								item.SelectAbleSetting (false, "text_select_no");
								break;
							}
						} else {
							item.SelectAbleSetting (false, "text_select_no");
							break;
						}
					}
				}
			}

		}
	}

	public void DefaultItemSetting()
	{
		for (int i = 0; i < this.transform.childCount; i++) {
			TeamEditInventoryUnitItem item = this.transform.GetChild (i).GetComponent<TeamEditInventoryUnitItem> ();
			if (item == null)
				continue;

			// Restores the plain state without the equip-based blocks. An item is selectable
			// unless its unit is in the panel's checked list, and items without unit data are
			// always selectable.
			if (item.GetUnitData () == null || !parentPanel_.GetCheckedUnitList ().Contains (item.GetUnitData ().UniqueID))
				item.SelectAbleSetting (true, "text_used");
			else
				item.SelectAbleSetting (false, "text_used");
		}
	}

}
