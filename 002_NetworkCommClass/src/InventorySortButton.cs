using UnityEngine;

public class InventorySortButton : MonoBehaviour
{
	public TeamSettingPanel parentPanel;
	public GameObject withActiveObject;

	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
		

	}

	/// <summary>
	/// The panel at the world origin counts as open: the button and its linked object show.
	/// Otherwise only the linked object hides.
	/// </summary>
	public void OnInventoryPanelAnimationComplete()
	{
		if (parentPanel.transform.position == Vector3.zero) {
			this.gameObject.SetActive (true);
			withActiveObject.SetActive (true);
		} else {
			withActiveObject.SetActive(false);
		}
	}
}
