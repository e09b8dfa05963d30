/*
 * Toggles the referenced team settings panel on click: a panel at its local origin is closed, any
 * other position opens it.
 */
using UnityEngine;

public class TeamSettingPanelOpenCloseButton : MonoBehaviour {
    public TeamSettingPanel parentPanel_;

	void OnClick(){
        if (parentPanel_.transform.localPosition == Vector3.zero)
        {
            parentPanel_.ClosePanel();
        }
        else
        {
            parentPanel_.OpenPanel();
        }
	}
}
