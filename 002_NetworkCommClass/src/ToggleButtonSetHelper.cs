/*
 * Switches the target toggle on when clicked; ForceClick does the same from code.
 */
using UnityEngine;

public class ToggleButtonSetHelper : MonoBehaviour {
    public UIToggle targetToggle;

	private void OnClick(){
		targetToggle.value = true;
	}
	public void ForceClick(){
		OnClick();
	}
}
