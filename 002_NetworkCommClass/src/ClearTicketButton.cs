/*
 * Each frame, once the selected stage's clear level is at least the chosen difficulty, enables
 * this button's collider and normal state; nothing here disables it again.
 */
using UnityEngine;

public class ClearTicketButton : MonoBehaviour {
    private UIButton button_;

	// Use this for initialization
	void Start () {
        button_ = GetComponent<UIButton>();
	}
	
	// Update is called once per frame
	void Update () {

	    if ((int)Singleton<UserInfoManager>.Instance.GetStageClearInfo(Singleton<GlobalSceneDataManager>.Instance.selectStage) >= (int)Singleton<BattleLobbySceneManager>.Instance.difficultyStage)
        {
            if (!collider2D.enabled)
            {
                collider2D.enabled = true;
                button_.SetState(UIButtonColor.State.Normal, true);
            }
        }
	}
}
