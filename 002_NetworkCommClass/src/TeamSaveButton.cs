/*
 * Click handler that saves the edited team and returns to the lobby.
 */
using UnityEngine;

public class TeamSaveButton : MonoBehaviour 
{
	private void OnClick()
	{
        Singleton<TeamEditSceneManager>.Instance.teamEditmainPanel.TeamSaveAndGotoLobby();
	}
}
