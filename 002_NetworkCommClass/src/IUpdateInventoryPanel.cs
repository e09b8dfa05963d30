// The game's missing IUpdateInventoryPanel, rewritten from its implementers: a replacement.

/// <summary>
/// A panel with a unit inventory that popups ask to sort, filter or refresh.
/// </summary>
public interface IUpdateInventoryPanel
{
	void UpdateInventoryScrollView();
	void InventoryScrollViewSetting( TeamSettingPanel.INVENTORY_SORT_TYPE sorttype );
	void InventoryScrollViewSetting( TeamSettingPanel.INVENTORY_SORT_TYPE sorttype, TeamSettingPanel.INVENTORY_FILTER_TYPE filtertype, bool bSortChange = true );
}
