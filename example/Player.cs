using UnityEngine;

/// <summary>
/// Plays the player's part in the start flow, as taps would: accepts the terms, registers a new
/// player under a nickname, taps the title screen, and so on. Act is called once a frame.
/// </summary>
public static class Player
{
	public static string Nickname = "Player1";

	/// <summary>Taps at most once a second, as a person would.</summary>
	public static void Act()
	{
		if (Time.frameCount % 30 != 0)
		{
			return;
		}
		if (Press("ConfirmTermsDlg", "Yes") || Press("IsNewUserDlg", "New") || Press("DefaultOk", "Ok"))
		{
			return;
		}
		GameObject nickname = Dialogs("InputNicknameDlg");
		if (nickname != null && nickname.GetComponent<InputNicknameDlg>().inputID.value != Nickname)
		{
			nickname.GetComponent<InputNicknameDlg>().inputID.value = Nickname;
			Press("InputNicknameDlg", "Ok");
			return;
		}
		Tap("ScreenButton");
		Tap("EntryMain/StartButton");
		Tap("DailyBonusPanel");
		GameObject notice = GameObject.Find("NoticePanel");
		if (notice != null)
		{
			notice.transform.FindChild("CloseButton").gameObject.SendMessage("OnClick");
		}
	}

	static GameObject Dialogs(string name)
	{
		return Singleton<DialogManager>.Instance.GetDialog(name);
	}

	/// <summary>Taps the named button of an open dialog.</summary>
	public static bool Press(string dialog, string button)
	{
		GameObject dlg = Dialogs(dialog);
		if (dlg == null)
		{
			return false;
		}
		dlg.transform.FindChild(button + "Button").gameObject.SendMessage("OnClick");
		return true;
	}

	/// <summary>Taps a scene object whose collider is enabled.</summary>
	public static bool Tap(string name)
	{
		GameObject go = GameObject.Find(name);
		if (go == null || !(go.collider != null ? go.collider.enabled : go.collider2D != null && go.collider2D.enabled))
		{
			return false;
		}
		go.SendMessage("OnClick");
		return true;
	}
}
