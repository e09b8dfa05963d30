/*
 * Sort and filter popup that turns its toggles into a sort type and a filter bit mask and passes
 * them to the registered inventory panel.
 */
using UnityEngine;

public class TeamEditSortPopupPanel : MonoBehaviour {

	public IUpdateInventoryPanel parentPanel_;

	public UIToggle[] sortToggleList_;
	public UIToggle[] filterToggleList_;

	public void RegistParentPanel(IUpdateInventoryPanel panel)
	{
		parentPanel_ = panel;
		foreach( UIToggle tg in sortToggleList_)
		{
			 tg.GetComponent<TeamSettingSortRadioButton>().RegistParentPanel( parentPanel_ );
		}
	}

	public void OnSortApplyClick()
	{
		TeamSettingPanel.INVENTORY_SORT_TYPE sortType = TeamSettingPanel.INVENTORY_SORT_TYPE.LEVEL;
		// The first checked toggle's index is the sort type; with none checked it stays LEVEL.
		for(int i=0;i<sortToggleList_.Length;i++)
		{
			if(sortToggleList_[i].value == true )
			{
				sortType = (TeamSettingPanel.INVENTORY_SORT_TYPE)i;
				break;
			}
		}
		TeamSettingPanel.INVENTORY_FILTER_TYPE filterType = (TeamSettingPanel.INVENTORY_FILTER_TYPE)0;
		int num = 1;
		// Toggle i contributes bit 2^i, e.g. toggles 0 and 2 checked give 1 | 4 = 5.
		for(int i=0;i<filterToggleList_.Length;i++)
		{
			if(i == 0)
			{
				num = 1;
			}
			else
			{
				num = num * 2;
			}
			if(filterToggleList_[i].value == true )
			{
				filterType = filterType | (TeamSettingPanel.INVENTORY_FILTER_TYPE)num;
			}
		}
		Debug.Log ((int)sortType);
		Debug.Log ((int)filterType);
		
		if(parentPanel_ != null) 
		{
			parentPanel_.InventoryScrollViewSetting(sortType, filterType, true );
		} 
	}
	public void OnFilterAllCheck()
	{
		// Only checks the toggles; nothing is applied until OnSortApplyClick.
		foreach(UIToggle tg in filterToggleList_)
		{
			tg.value = true;
		}
	}
}
