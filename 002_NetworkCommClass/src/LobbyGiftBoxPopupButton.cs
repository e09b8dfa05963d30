/*
 * A click opens the gift box popup behind a black mask and hides this button's new mark.
 */
using UnityEngine;

public class LobbyGiftBoxPopupButton : MonoBehaviour 
{
	[SerializeField] GameObject newMark_;

	// Use this for initialization
	void Start () {
	
	}

	void OnClick()
	{
		Singleton< DialogManager >.Instance.AddDialog( "GiftBoxPopupPanel", "", null, Dialog.Option.BLACK_MASK );
		newMark_.SetActive( false );
	}
}
