/*
 * A row in the Facebook friend list that shows a friend's name, level and profile photo and can
 * send that player a friend request. InitItem must run before the first Update, because Update
 * reads the FacebookManager that InitItem stores. Update checks every frame until the photo exists
 * and then sets it once. A successful request removes the row and asks the parent panel to lay out
 * the grid again.
 */
using UnityEngine;

public class FacebookFriendScrollItem : MonoBehaviour {
	public UILabel nameLabel_;
	public UILabel lvLabel_;
	public UITexture profileTexture_;
	public FriendTeamInfoCollider friendTeamCollider;
	
	private string playerId_;
	private int playerLevel_;
	private string facebookId_;
	private FacebookManager facebookManager_;
	private bool bSetPhoto_;

	private bool bAnswer_;

	private FacebookFriendInvitePanel parentPanel_;

	/// <summary>
	/// FacebookManager must already hold a friend with facebookId, because the name is read from
	/// that entry twice.
	/// </summary>
	public void InitItem(FacebookFriendInvitePanel parentpanel,FacebookManager fbManager, string facebookId, string playerId, int playerLevel) {
		facebookManager_ = fbManager;
		parentPanel_ = parentpanel;
		playerId_ = playerId;
		playerLevel_ = playerLevel;
		facebookId_ = facebookId;

		friendTeamCollider.SetData (playerId_,
		                            facebookManager_.GetFriendInfoById (facebookId_).name_,
		                            playerLevel_);
		nameLabel_.text = facebookManager_.GetFriendInfoById (facebookId_).name_;
		lvLabel_.text = "Lv." + playerLevel;
	}

	public void Update() {
		if (bSetPhoto_ == true)
			return;

		if (facebookManager_.GetFriendInfoById (facebookId_).photo_ != null) {
			profileTexture_.mainTexture = facebookManager_.GetFriendInfoById (facebookId_).photo_;
			bSetPhoto_ = true;
		}
	}

	public string GetPlayerId() {
		return playerId_;
	}

	void OnClick ()
	{

	}

	public void SendFriendRequest() {
		bAnswer_ = true;
		RequestServer (GetPlayerId ());
	}

	void RequestServer (string friendId) {
		APIFriendRequestReq req = new APIFriendRequestReq ();
		req.target = friendId;
		// This sends request type 2 with a player id as target; FriendCodePanel sends type 1 with
		// a typed public code.
		req.request_type = 2;
		NetworkProcesser.SendProcess ("friend_request/", req, ResponsFriendRequest);
	}
	void ResponsFriendRequest(WWW respons) {
		APIFriendRequestRes res = NetworkProcesser.RecvProcess<APIFriendRequestRes> (respons, new ResponseCode[] {ResponseCode.FRIEND_REFUSE, ResponseCode.OVER_FRIEND_REQUEST_COUNT
		});
		// On success the row is destroyed. Each of the two listed refusal codes shows its own
		// dialog and keeps the row.
		if (res.result == (int)ResponseCode.NONE) {
			Destroy(gameObject);
			parentPanel_.UpdateScrollView();
			
		} else if (res.result == (int)ResponseCode.FRIEND_REFUSE) {
			Singleton<DialogManager>.Instance.AddDialog ("DefaultOk", "フレンド申請ができません。\n２４時間が立ったあとで申し込みしてください。");
		} else if (res.result == (int)ResponseCode.OVER_FRIEND_REQUEST_COUNT) {
			Singleton<DialogManager>.Instance.AddDialog ("DefaultOk", "相手がこれ以上申請を受け取れない状態です。");
		}
	}
}
