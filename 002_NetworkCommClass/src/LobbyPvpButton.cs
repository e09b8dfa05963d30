/*
 * Start hides the lock mark once the player's level reaches minPvpLevel_. A click loads the PvP
 * battle lobby scene, and this class makes no level check on click.
 */
using UnityEngine;

public class LobbyPvpButton : MonoBehaviour 
{
	[SerializeField] UISprite lockMark_;

	// Use this for initialization
	void Start ()
	{
        if (UserInfoManager.Instance.Level >= ScCommValuse.minPvpLevel_)
            lockMark_.gameObject.SetActive(false);
	}
	
	void OnClick()
	{
		Singleton<SceneManager>.Instance.LoadScene( Define.SceneIndex.PVP_BATTLE_LOBBY_SCENE, false, 0.3f, 0.00f);
	}
}
