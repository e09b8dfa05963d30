using UnityEngine;

/// <summary>
/// A click reuses an open ShopDlg or, if none is open, adds one behind a black mask, then switches
/// it to the seal tab.
/// </summary>
public class LobbyShopButton : MonoBehaviour
{
	// Use this for initialization
	void Start () {
	}

	void OnClick()
	{
		ShopDlg dlg = Singleton< DialogManager >.Instance.GetDialog<ShopDlg>( "ShopDlg" );
		if( dlg == null )
			dlg = Singleton< DialogManager >.Instance.AddDialog<ShopDlg>( "ShopDlg", null, null, Dialog.Option.BLACK_MASK );
		dlg.OpenTab( ShopDlg.Tab.SEAL );
	}
}
