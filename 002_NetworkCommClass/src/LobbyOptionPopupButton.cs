/*
 * A click opens the options dialog and gives it the paid and free seal and coin counts from
 * UserInfoManager.
 */
using UnityEngine;

public class LobbyOptionPopupButton : MonoBehaviour
{
	void OnClick ()
	{
        OptionDlg dlg = Singleton<DialogManager>.Instance.AddDialog<OptionDlg>("OptionDlg", "", null, Dialog.Option.BLACK_MASK);
		dlg.SetCurrenyReport (UserInfoManager.Instance.Seal, UserInfoManager.Instance.FreeSeal, UserInfoManager.Instance.Coin, UserInfoManager.Instance.FreeCoin);
	}
}
