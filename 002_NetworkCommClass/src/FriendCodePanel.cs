/*
 * Shows the player's own public friend code and sends a friend request for a code the player types
 * in. SendInputCode checks the input and stores it in friendCode_ before calling RequestFriend,
 * which reads that field. The response shows one dialog for success and one for each of the four
 * listed failure codes.
 */
using UnityEngine;

public class FriendCodePanel : MonoBehaviour {

	[SerializeField] private UILabel myCodeLabel_;
	[SerializeField] private UIInput friendCodeInput_;
	private string friendCode_;

	// Use this for initialization
	void Start () {
		string friendCode = Singleton<UserInfoManager>.Instance.PublicCode;
		// Adds a space at the midpoint for display, so ABCDEFGH becomes ABCD EFGH; with 7
		// characters the space falls after the third.
		friendCode = friendCode.Insert (friendCode.Length/2, " ");
		myCodeLabel_.text = friendCode;
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void RequestFriend() {
		APIFriendRequestReq req = new APIFriendRequestReq ();
		req.target = friendCode_;
		req.request_type = 1;
		NetworkProcesser.SendProcess ("friend_request/", req, ResponsFriendRequest);
	}
	void ResponsFriendRequest(WWW respons) {
		APIFriendRequestRes res = NetworkProcesser.RecvProcess<APIFriendRequestRes> (respons, new ResponseCode[] { ResponseCode.ALREADY_FRIEND, ResponseCode.FAILED_FIND_PUBLIC_ID,ResponseCode.FRIEND_REFUSE, ResponseCode.OVER_FRIEND_REQUEST_COUNT
		});
		if (res.result == (int)ResponseCode.NONE) {
			string friendName = res.field[0].nick + "にフレンドリクエストを送ったゾ";
			Singleton<DialogManager>.Instance.AddDialog("DefaultOk", friendName);
		} else if (res.result == (int)ResponseCode.ALREADY_FRIEND) {
			string friendName = string.Format("既にフレンドだゾ");
			Singleton<DialogManager>.Instance.AddDialog("DefaultOk", friendName);
		} else if (res.result == (int)ResponseCode.FAILED_FIND_PUBLIC_ID) {
			Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "このコードだと見つからないゾ　もう一度確認してみてね");
		} else if (res.result == (int)ResponseCode.FRIEND_REFUSE) {
			Singleton<DialogManager>.Instance.AddDialog ("DefaultOk", "フレンド申請ができません。\n２４時間が立ったあとで申し込みしてください。");
		} else if (res.result == (int)ResponseCode.OVER_FRIEND_REQUEST_COUNT) {
			Singleton<DialogManager>.Instance.AddDialog ("DefaultOk", "相手がこれ以上申請を受け取れない状態です。");
		}
	}

	public void SendInputCode () {
		friendCode_ = friendCodeInput_.value;
		if (friendCode_ == string.Empty) {
			Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "コードを入力してね");
			return;
		}
		// Only 8-character codes are sent; the display form with its space is 9 characters long
		// and would be rejected here.
		if (friendCode_.Length != 8) {
			Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "コードは８文字だゾ");
			return;
		}

		// The input is compared with the unspaced PublicCode, so the player's own code is caught
		// before any request is sent.
		if (friendCode_ == Singleton<UserInfoManager>.Instance.PublicCode) {
			Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "自分のコードは入力出来ないゾ。");
			return;
		}

		RequestFriend ();
	}
}
