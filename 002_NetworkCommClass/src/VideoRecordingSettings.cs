using UnityEngine;

/// <summary>
/// Chooses whether the button panel is shown while recording.
/// </summary>
public class VideoRecordingSettings : MonoBehaviour
{
	//======================
	//=   Inspector Values =
	//======================
	
	// References
	[Header("References")]
	[SerializeField] GameObject buttonPanelToHide;
	
	// Settings
	[Header("Settings")]
	[SerializeField] bool ShowButtonPanel=true;					// Enable button panel by default
	[SerializeField] bool BGM=true;

	//================
	// Initialisation
	//================
	
	void Awake()
	{
		// If a button panel object is set, hide/show it
		if(buttonPanelToHide != null) buttonPanelToHide.SetActive(ShowButtonPanel);
	}
}
