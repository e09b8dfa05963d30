/*
 * Forwards a click to the registered parent panel, which rebuilds its inventory view using this
 * button's sort type.
 */
using UnityEngine;

public class TeamSettingSortRadioButton : MonoBehaviour {
	private IUpdateInventoryPanel parentPanel;
	public TeamSettingPanel.INVENTORY_SORT_TYPE sorttype;
	public void RegistParentPanel(IUpdateInventoryPanel panel){
		parentPanel = panel;
	}
	// Use this for initialization
	void Start () {
	}
	
	void OnClick(){
		// Clicks that arrive before RegistParentPanel has been called do nothing.
		if(parentPanel != null){
			parentPanel.InventoryScrollViewSetting(sorttype);
		}
	}
}
