/*
 * A click opens the booster shop dialog behind a black mask.
 */
using UnityEngine;

public class LobbyBoosterShopButton : MonoBehaviour 
{
	void OnClick()
	{
        Singleton< DialogManager >.Instance.AddDialog( "BoosterShopDlg", null, null, Dialog.Option.BLACK_MASK );
	}
}
