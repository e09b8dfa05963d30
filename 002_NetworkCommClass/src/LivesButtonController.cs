using UnityEngine;

public class LivesButtonController : MonoBehaviour {

	public UILabel label;

	// Use this for initialization
	void Start () {
        // The label shows the stored heart count minus 5.
        label.text = ( Singleton< UserInfoManager >.Instance.Heart - 5 ).ToString();
	}

	public void UpdateLifesUI(int amount)
	{
		label.text = amount.ToString();
	}

	public void ShowPanel()
	{
        Singleton< DialogManager >.Instance.AddDialog( "LivesPanel" );
	}
}
