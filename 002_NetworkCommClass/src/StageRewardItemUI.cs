/*
 * Fills one reward cell with a unit's photo, its rarity grade and a frame sprite chosen by rarity.
 */
using UnityEngine;

public class StageRewardItemUI : MonoBehaviour {
    public UITexture uiTexture_;
    public RareGradeObject rareOb_;
    
    public void InitItem(int rewardUnitId){
	    uiTexture_.mainTexture = UnitPhoto.GetProfilePhoto(rewardUnitId);
	    rareOb_.InitGrade(Singleton<UnitInfoManager>.Instance.GetUnitInfo(rewardUnitId).rare);

	    // Rarities 1 to 3, 4, and 5 to 6 get frames 1, 2 and 3; any other rarity keeps the
	    // prefab's sprite.
	    switch(Singleton<UnitInfoManager>.Instance.GetUnitInfo(rewardUnitId).rare){
	    case 1:
	    case 2:
	    case 3:
		    transform.FindChild("Sprite").GetComponent<UISprite>().spriteName = "09_frame_1";
		    break;
	    case 4:
		    transform.FindChild("Sprite").GetComponent<UISprite>().spriteName = "09_frame_2";
		    break;
	    case 5:
	    case 6:
		    transform.FindChild("Sprite").GetComponent<UISprite>().spriteName = "09_frame_3";
		    break;
	    }
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
