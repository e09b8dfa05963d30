/*
 * Shows the friend requests the player has received. Each time the panel is enabled it hides the
 * main panel's new mark, clears the old list and grid rows, and fetches all received requests
 * again. Each request becomes a RequestFriendScrollItem and is recorded in NewMarkManager under
 * "Invite" plus the sender id. The message panel or the empty panel is shown, depending on whether
 * any request came back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FriendInviteMessagePanel : MonoBehaviour {
	public UIGrid uiGrid_;
	public UnityEngine.GameObject inviteScrollItem_;
	public FriendMainPanel mainPanel_;
	
	[SerializeField] private GameObject messagePanel_;
	[SerializeField] private GameObject noMessagePanel_;

	private bool bSendServer_;
	private bool bAnswer_;

	private List<FriendInfo> requestFriendList_ = new List<FriendInfo>();
	private Queue<RequestFriendScrollItem> queueSendList_ = new Queue<RequestFriendScrollItem> ();

	void Start () {
	}

	void OnEnable(){
		mainPanel_.inviteButtonNewmark_.SetActive (false);
		requestFriendList_.Clear ();
		// Destroy takes effect at the end of the frame, so childCount stays the same during the
		// loop and indexing by i reaches every old row.
		for(int i = 0; i < uiGrid_.transform.childCount; i++){
			Destroy(uiGrid_.transform.GetChild(i).gameObject);
		}
		RequestRecvRequestFriend ();
	}

	void RequestRecvRequestFriend() {
		APIFriendRequestReceiveAllReq req = new APIFriendRequestReceiveAllReq ();
		NetworkProcesser.SendProcess ("friend_request_receive_all/", req, ResponsFriendRequestReceiveAll);
	}
	void ResponsFriendRequestReceiveAll(WWW respons){
		APIFriendRequestReceiveAllRes res = NetworkProcesser.RecvProcess<APIFriendRequestReceiveAllRes> (respons);
		if (res.result == (int)ResponseCode.NONE) {
			for(int i = 0; i < res.field.Count;i++){
				FriendInfo info = new FriendInfo();
				info.friendId_  = res.field[i].player_id;
				info.level_     = res.field[i].level;
				info.nickname_  = res.field[i].nick;
				info.stageId_   = res.field[i].stage_id;
				info.profileUnitId_ = res.field[i].profile_unit_id;
				Singleton<NewMarkManager>.Instance.GetNewInfo(NewMarkManager.Kind.FRIEND).AddData("Invite"+info.friendId_);
				requestFriendList_.Add(info);
			}

			// The empty check runs after the loop, so a successful reply with no entries shows
			// noMessagePanel_ instead of an empty grid.
			if (requestFriendList_.Count > 0) {
				messagePanel_.SetActive (true);
				noMessagePanel_.SetActive (false);
			InitMessageScrollView ();
			} else {
				messagePanel_.SetActive (false);
				noMessagePanel_.SetActive (true);
			}
		}
	}
	private void InitMessageScrollView() {
		foreach(FriendInfo info in requestFriendList_){
			GameObject itemOb = NGUITools.AddChild(uiGrid_.gameObject, inviteScrollItem_);
			itemOb.GetComponent<RequestFriendScrollItem>().InitItem(this, info, UnitPhoto.GetProfilePhoto(info.profileUnitId_));
		}
		uiGrid_.repositionNow = true;
	}

	/// <summary>
	/// Lays out this grid again and has the main panel rebuild its friend scroll view, so both
	/// lists update together.
	/// </summary>
	public void UpdateMessageScrollView() {
		uiGrid_.repositionNow = true;
		mainPanel_.UpdateFriendScrollView ();
	}
}
