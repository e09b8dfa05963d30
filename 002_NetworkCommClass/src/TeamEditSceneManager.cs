/*
 * Scene singleton holding the editor's shared selection state, read and written by the slot and
 * inventory items, and on awake making sure a team settings panel exists.
 */
using UnityEngine;

public class TeamEditSceneManager : Singleton<TeamEditSceneManager> {

	public GameObject teamSettingPanelPrefab;

	public TeamEditMainPanel teamEditmainPanel;
	public TeamSettingPanel teamSettingPanel;

	public InventoryUnitScrollItem currentSelectInventoryUnitItem;
	public TeamEditPlayerUnitItem currentSelectPlayerUnitItem;

	protected override void OnAwake ()
	{
		base.OnAwake ();

		// Without an assigned panel, one is spawned beside the main panel; it then gets
		// InventoryPanelSetting here and again below.
		if(teamSettingPanel == null)
		{
			GameObject obj = NGUITools.AddChild(teamEditmainPanel.transform.parent.gameObject, teamSettingPanelPrefab);
			teamSettingPanel = obj.GetComponent <TeamSettingPanel >();
			
			teamSettingPanel.InventoryPanelSetting(Singleton<UserInfoManager>.Instance.GetMyTeam(), teamEditmainPanel.OnCallbackByTeamSettingPanel, null);
		}
		
		teamSettingPanel.InventoryPanelSetting(Singleton<UserInfoManager>.Instance.GetMyTeam(), teamEditmainPanel.OnCallbackByTeamSettingPanel, null);
	}
}
