using UnityEngine;

/// <summary>
/// Button that fires the leader skill; the sprite is looked up but drives nothing.
/// </summary>
public class TowertCoolDown : MonoBehaviour {
	

	private UISprite testCoolSprite;
	
	// Use this for initialization
	void Start () {
		testCoolSprite = transform.FindChild("Sprite").GetComponent<UISprite>();
	}
	
	// Update is called once per frame
	void Update () {
		if(testCoolSprite != null)
		{
		}
	}
	
	void OnClick()
	{
		Singleton<PlayerController>.Instance.ActiveLeaderSkill();
	}
}
