/*
 * On click, activates the team select panel and then asks it to open team editing.
 */
using UnityEngine;

public class BattleLobbyTeamEditButton : MonoBehaviour
{
    public BattleTeamSelectPanel teamselectPanel;

	// Use this for initialization
	void Start () {
	
	}
	
	void OnClick () {
        teamselectPanel.gameObject.SetActive(true);
        teamselectPanel.OpenTeamEdit();
	}
}
