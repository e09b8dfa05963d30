using UnityEngine;

public class LivesButtonController : MonoBehaviour {

	public UILabel label;

	// Use this for initialization
	void Start () {
        // The label shows the stored heart count.
        label.text = Singleton< UserInfoManager >.Instance.Heart.ToString();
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
