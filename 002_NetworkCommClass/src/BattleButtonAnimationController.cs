/*
 * On a click, while the user's heart count is above zero, activates every listed GameObject and
 * enables every listed sprite animation; nothing is deactivated here.
 */
using UnityEngine;

public class BattleButtonAnimationController : MonoBehaviour {

	public GameObject[] startActiveObjectList;
	public UISpriteAnimation[] startAnimationActiveList;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	void OnClick () 
	{
		//! コンティニュー回数が0以下の場合は即座に戻る、ダブルクリックを防ぐ為にハートを見る
		if(Singleton<UserInfoManager>.Instance.Heart <=0)
		{
			return;
		}

		foreach( GameObject ob in startActiveObjectList )
		{
			ob.SetActive(true);
		}

		foreach( UISpriteAnimation anim in startAnimationActiveList )
		{
			anim.enabled = true;
		}

	}

}
