// The game's missing Dialog, rewritten from its callers: a replacement.
using UnityEngine;

/// <summary>
/// Holds the options that DialogManager.AddDialog takes; they combine as flags.
/// </summary>
public class Dialog : MonoBehaviour
{
	[System.Flags]
	public enum Option
	{
		NONE            = 0,
		BLACK_MASK      = 0x1,
		STOP_TIME_SCAIL = 0x2,
		CLOSE_ALL_DLG   = 0x4,
		CLOSE_PREV_DLG  = 0x8,
	}
}
