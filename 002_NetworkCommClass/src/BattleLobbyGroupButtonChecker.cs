using UnityEngine;

public class BattleLobbyGroupButtonChecker : MonoBehaviour {
	// Use this for initialization
	void Start () {
	    // Children from the owned team count up to index 4 are disabled; with 3 teams, children 3
	    // and 4 cannot be pressed.
	    for (int i = Singleton<UserInfoManager>.Instance.GetMyTeamCount(); i < 5; ++i)
        {
            transform.GetChild(i).GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled, true);
            transform.GetChild(i).GetComponent<Collider2D>().enabled = false;
        }
	}
	
	// Update is called once per frame
	void Update () {
	    
	}
}
