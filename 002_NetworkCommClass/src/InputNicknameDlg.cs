/*
 * Dialog that exposes the text typed into its input field as the nickname.
 */
using UnityEngine;

public class InputNicknameDlg : DialogBase
{

  public UIInput inputID;

  public string GetInputNickname()
  {
    string text = inputID.value;
    return text;
  }

}
