/*
 * Each frame, writes the player's current and maximum sigen into the "current" and "max" child
 * labels, with a slash before the max. The values come from the PlayerController singleton.
 */
using UnityEngine;

public class MineralLabel : MonoBehaviour {
    public PlayerController playercontllorer_;
    UILabel currentLabel_;
    UILabel maxLabel_;
    bool bSettingComplete;

	// Use this for initialization
	void Start () {
        currentLabel_ = transform.FindChild("current").GetComponent<UILabel>();
        maxLabel_ = transform.FindChild("max").GetComponent<UILabel>();
	}
	
	// Update is called once per frame
	void Update () {
        currentLabel_.text = Singleton<PlayerController>.Instance.GetCurrentSigen().ToString();
        maxLabel_.text = "/" + Singleton<PlayerController>.Instance.GetMaxSigen().ToString();
	}
}
