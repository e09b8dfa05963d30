/*
 * Top-level friend screen that shows the invite new mark, the friend count and the
 * received-request count. Start removes the InviteMessageNew marker as it shows the badge, so the
 * badge appears once per marker. It then asks the server for received requests only to fill the
 * request count label; the friend count comes from the local friend list.
 */
using UnityEngine;

public class FriendMainPanel : MonoBehaviour {
	[SerializeField] private GameObject codeTabButton_;
	[SerializeField] private GameObject fbTabButton_;
	[SerializeField] private GameObject codeSetOb_;
	public FriendScrollViewPanel friendScrollViewPanel_;
	public GameObject inviteButtonNewmark_;
	public UILabel friendCountLabel_;
	public UILabel requestCountLabel_;

	void Awake () {
		// review mode: hide friend tabs
		if (Singleton<GlobalSceneDataManager>.Instance.forReviewMode) {
			codeTabButton_.SetActive(false);
			fbTabButton_.SetActive(false);
			codeSetOb_.SetActive(false);
		}
	}

	void Start () {
		if (Singleton<NewMarkManager>.Instance.GetNewInfo (NewMarkManager.Kind.FRIEND).IsNewById ("InviteMessageNew")) {
			Singleton<NewMarkManager>.Instance.GetNewInfo (NewMarkManager.Kind.FRIEND).DeleteData ("InviteMessageNew");
			inviteButtonNewmark_.SetActive (true);
		} else {
			inviteButtonNewmark_.SetActive (false);
		}
		RequestRecvRequestFriend ();

		// NPC entries are left out of the count; for example, 12 friends including 2 NPCs show as
		// 10 against maxLimitFriendCount.
		int npcCount = 0;
		foreach (FriendInfo info in Singleton<UserInfoManager>.Instance.GetFriendList()) {
			if(info.playerType_ == Define.PlayerType.NPC){
				npcCount++;
			}
		}
		friendCountLabel_.text = string.Format ("{0}/{1}", (Singleton<UserInfoManager>.Instance.GetFriendList().Count - npcCount), ScCommValuse.maxLimitFriendCount);

		// This is a placeholder until the received-request response replaces it; if the result is
		// not NONE it stays as shown.
		requestCountLabel_.text = string.Format ("{0}/{1}", "0", "0");
	}

	public void UpdateFriendScrollView () {
		friendScrollViewPanel_.InitFriendScrollView ();
	}

	void RequestRecvRequestFriend() {
		APIFriendRequestReceiveAllReq req = new APIFriendRequestReceiveAllReq ();
		NetworkProcesser.SendProcess ("friend_request_receive_all/", req, ResponsFriendRequestReceiveAll);
	}
	void ResponsFriendRequestReceiveAll(WWW respons){
		APIFriendRequestReceiveAllRes res = NetworkProcesser.RecvProcess<APIFriendRequestReceiveAllRes> (respons);
		if (res.result == (int)ResponseCode.NONE) {
			requestCountLabel_.text = string.Format ("{0}/{1}", res.field.Count, ScCommValuse.maxLimitFriendRequestCount);
		}
	}
}
