/*
 * Dialog with no behavior of its own beyond DialogBase.
 */
using UnityEngine;

public class IsNewUserDlg : DialogBase
{
}
