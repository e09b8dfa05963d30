/*
 * Keeps the start button disabled from Awake until Ready is called. Ready enables the button,
 * starts its scale tween, swaps its sprite and replaces the loading label with the start text.
 */
using UnityEngine;

public class StartButtonController : MonoBehaviour {

	[SerializeField] GameObject startText;
	[SerializeField] GameObject loadingLabel;

	void Awake () {
		gameObject.GetComponent<UIButton> ().isEnabled = false;
	}

	public void Ready () {
		gameObject.GetComponent<UIButton> ().isEnabled = true;
		gameObject.GetComponent<TweenScale> ().enabled = true;
		gameObject.GetComponent<UISprite> ().spriteName = "14_button_00";
		gameObject.GetComponent<UIButton> ().normalSprite = "14_button_00";
		loadingLabel.SetActive (false);
		startText.SetActive (true);
	}
}
