/*
 * On click, opens the team edit scene's team setting panel, passing true.
 */
using UnityEngine;

public class TeamEditAllEditModeButton : MonoBehaviour {

	void OnClick()
	{
		Singleton<TeamEditSceneManager>.Instance.teamSettingPanel.OpenPanel (true);
	}
}
