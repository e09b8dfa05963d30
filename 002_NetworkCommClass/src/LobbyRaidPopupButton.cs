/*
 * Start hides the lock mark once the level reaches minRaidLevel_. Below that level a click shows a
 * dialog. At or above it, a click opens RaidPopupPanel and hides the new mark, so the mark is
 * hidden only when raids are unlocked.
 */
using UnityEngine;

public class LobbyRaidPopupButton : MonoBehaviour 
{
	[SerializeField] GameObject newMark_;
	[SerializeField] UISprite lockMark_;

	// Use this for initialization
	void Start ()
	{
        if (UserInfoManager.Instance.Level >= ScCommValuse.minRaidLevel_)
            lockMark_.gameObject.SetActive(false);
	}

	void OnClick()
	{
		if( UserInfoManager.Instance.Level < ScCommValuse.minRaidLevel_ )
		{
            string message = string.Format("{0}レベルにならないと解放されないゾ。ガンバレ！", ScCommValuse.minRaidLevel_);
			Singleton<DialogManager>.Instance.AddDialog("DefaultOk", message);
			return;
		}
		
		Singleton<DialogManager>.Instance.AddDialog( "RaidPopupPanel", "" );
		newMark_.SetActive( false );
	}
}
