/*
 * A row in the friend list that shows a friend's name, level and photo, opens the friend's team
 * info dialog, and removes the friend after a yes/no confirmation. The delete reply updates
 * UserInfoManager and rebuilds the FriendScrollViewPanel on the object named FriendPanel, which
 * replaces this row.
 */
using UnityEngine;

public class FriendSceneFriendScrollItem : MonoBehaviour {
	public UILabel nameLabel_;
	public UILabel lvLabel_;
	public UITexture profileTexture_;

	private FriendInfo friendInfo_;

	public void InitItem(FriendInfo info, Texture texture) {
		friendInfo_ = info;
		profileTexture_.mainTexture = texture;
		nameLabel_.text = info.nickname_;
		lvLabel_.text = "Lv." + info.level_;
		Singleton<NewMarkManager>.Instance.GetNewInfo (NewMarkManager.Kind.FRIEND).IdentifyData (info.friendId_);
		// NPC friends get no wakareruButton, so they cannot be removed from this row.
		if (info.playerType_ == Define.PlayerType.NPC) {
			transform.FindChild("wakareruButton").gameObject.SetActive(false);
		}
	}

	public FriendInfo GetFriendInfo() {
		return friendInfo_;
	}

	public void OnShowInfo() {
		var dlg = Singleton<DialogManager>.Instance.AddDialog("FriendTeamInfoDlg", string.Empty, null, Dialog.Option.BLACK_MASK);
		if (dlg != null) {
			dlg.GetComponent<FriendTeamInfoPanel>().InitPanel(friendInfo_.friendId_, friendInfo_.nickname_, friendInfo_.level_);
		}
	}

	public void OnWakareruClick() {
		Singleton<DialogManager>.Instance.AddDialog("DefaultYesNo", "本当にお別れする？", DeleteFriendMsgBoxCallback);
	}
	
	public void DeleteFriendMsgBoxCallback(string buttonId){
		if (buttonId == "Yes") {
			RequestFriendDelete();
		}
	}
	
	void RequestFriendDelete() {
		APIFriendDeleteReq req = new APIFriendDeleteReq ();
		req.friend_id = friendInfo_.friendId_;
		NetworkProcesser.SendProcess ("friend_delete/", req, ResponstFriendDelete);
	}
	void ResponstFriendDelete(WWW respons) {
		APIFriendDeleteRes res = NetworkProcesser.RecvProcess<APIFriendDeleteRes> (respons, new ResponseCode[] { ResponseCode.FAILED_FIND_FRIEND 
		});
		// FAILED_FIND_FRIEND is treated like success, so a friend the server cannot find is still
		// removed from the local list.
		if (res.result == (int)ResponseCode.NONE ||res.result == (int)ResponseCode.FAILED_FIND_FRIEND){
			Singleton<UserInfoManager>.Instance.RemoveFriend(friendInfo_.friendId_);
			var ob = GameObject.Find("FriendPanel");
			if(ob != null)
				ob.GetComponent<FriendScrollViewPanel>().InitFriendScrollView();
		}
	}
}
