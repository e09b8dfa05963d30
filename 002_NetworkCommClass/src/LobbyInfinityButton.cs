/*
 * Locks the endless battle lobby by player level. Start hides the lock mark once the level reaches
 * minInfinityLevel_. A click below that level shows a dialog; otherwise it loads the scene. The
 * check runs again on each click, so a level gained after Start counts.
 */
using UnityEngine;

public class LobbyInfinityButton : MonoBehaviour 
{
	[SerializeField] UISprite lockMark_;

	// Use this for initialization
	void Start ()
	{
        if (UserInfoManager.Instance.Level >= ScCommValuse.minInfinityLevel_)
            lockMark_.gameObject.SetActive(false);
	}

	void OnClick()
	{
		if( UserInfoManager.Instance.Level < ScCommValuse.minInfinityLevel_ )
		{
            string message = string.Format("{0}レベルにならないと解放されないゾ。ガンバレ！", ScCommValuse.minInfinityLevel_);
			Singleton<DialogManager>.Instance.AddDialog("DefaultOk", message);
			return;
		}
		
		Singleton<SceneManager>.Instance.LoadScene( Define.SceneIndex.ENDLESS_BATTLE_LOBBY_SCENE, true, 0.3f );
	}
}
