/*
 * Opens the menu by activating this object, playing the open sound and running its own TweenScale
 * forward.
 */
using UnityEngine;

public class LobbyManuPanel : MonoBehaviour
{
	// Use this for initialization
	void Start () 
	{
	
	}

	public void ShowPanel()
	{
		gameObject.SetActive( true );
		Singleton< SoundManager >.Instance.PlayEffect( SoundManager.EFFECT_INDEX.MENU_OPEN );
		this.GetComponent<TweenScale>().PlayForward();
	}
}
