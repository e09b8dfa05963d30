/*
 * Keeps the panel given to InitItem and forwards clicks to its OnEmptyButtonClick; InitItem must
 * run first.
 */
using UnityEngine;

public class TeamEditHazusuButton : MonoBehaviour {
	TeamSettingPanel parentPanel_;
    // Use this for initialization
    void Start ()
    {
	
	}

	public void InitItem(TeamSettingPanel parentPanel)
	{
		parentPanel_ = parentPanel;
	}

	void OnClick()
	{
		parentPanel_.OnEmptyButtonClick ();
	}
}
