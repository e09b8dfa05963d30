/*
 * Opens the linked menu panel on click and blocks repeat clicks for one second.
 */
using UnityEngine;

public class LobbyMenuButton : MonoBehaviour
{
	public LobbyManuPanel panel;

	/// <summary>
	/// クリック時瞬間ブロック
	/// </summary>
	private bool bClick;

	// Use this for initialization
	void Start() 
	{
	
	}

	private void OnClick()
	{
		if( bClick == true )
		{
			return;
        }

		bClick = true;
        panel.ShowPanel();
        // Invoke finds InvokeReset by name, so renaming that method leaves clicks blocked.
        Invoke("InvokeReset", 1.0f);
    }

	void InvokeReset()
	{
		// クリック時瞬間ブロック
		bClick = false;
	}
}
