/*
 * A click opens the event stage popup behind a black mask.
 */
using UnityEngine;

public class LobbyEventStageButton : MonoBehaviour 
{
	void Start ()
	{
	}

	void OnClick()
	{
		Singleton<DialogManager>.Instance.AddDialog("EventStagePopupDlg", "", null, Dialog.Option.BLACK_MASK);
	}
}
