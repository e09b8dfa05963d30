/*
 * Sets a unit's profile photo and, by whether the player has collected that unit, tints it white
 * or gray and shows or hides the getmark child.
 */
using UnityEngine;

public class CollectionUnitItemSmall : MonoBehaviour {
	
	public UITexture unitTexture_;
	// Use this for initialization
	void Start () {
		
	}
	
	public void InitItem(int unitId)
	{
		unitTexture_.mainTexture = UnitPhoto.GetProfilePhoto(unitId);
		
		if(!Singleton<UserInfoManager>.Instance.CheckUnitCollection(unitId))
		{
			unitTexture_.color = Color.gray;
			transform.FindChild("getmark").gameObject.SetActive(false);
		}
		else
		{
			unitTexture_.color = Color.white;
			transform.FindChild("getmark").gameObject.SetActive(true);
		}
	}
}
