/*
 * Lists Facebook friends who also play, so the player can send them friend requests. If the player
 * is already logged in, Start sends the Facebook friend ids to the server straight away. Otherwise
 * the login button stays visible, and FacebookLogin starts a callback chain: login, then the
 * player's own profile, which also registers their Facebook id with the server, then the friend
 * list, which sends the same friend-id request. Each player in the server's reply becomes a
 * FacebookFriendScrollItem in the grid.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FacebookFriendInvitePanel : MonoBehaviour {

	[SerializeField] private GameObject facebookLoginDonePanel_;
	[SerializeField] private GameObject facebookLoginButton_;
	public UIGrid uiGrid_;
	public GameObject facebookScrollItem;
	private Queue<FacebookFriendScrollItem> queueSendList_ = new Queue<FacebookFriendScrollItem> ();

	private bool bSendServer_;
	private bool bAnswer_;

	private List<APIPlayerFaceookFriendRes.Field> facebookGameFriendList;

	[SerializeField] private GameObject networkLoadingOb_;

	// Use this for initialization
	void Start () {
		if (!Singleton<FacebookManager>.Instance.IsLogin ()) {
			facebookLoginButton_.SetActive (true);
		} 
		else {
			facebookLoginButton_.SetActive(false);
			RequestPlayerFacebookFriendList ();
		}
	}

	void RequestPlayerFacebookFriendList() {
		// With no Facebook friends loaded, whether the list is null or empty, no request is sent
		// and the grid stays empty.
		if(Singleton<FacebookManager>.Instance.GetFriendInfoList() == null || Singleton<FacebookManager>.Instance.GetFriendInfoList().Count==0)
		{
			return;
		}
		
		APIPlayerFaceookFriendReq req = new APIPlayerFaceookFriendReq();
		foreach (FacebookManager.FacebookUserInfo friendInfo in Singleton<FacebookManager>.Instance.GetFriendInfoList ()) {
			req.facebook_friend_id_list.Add (friendInfo.id_);
		}
		NetworkProcesser.SendProcess ("player_facebook_friend/", req, ResponsPlayerFacebookFriendList);
	}
	void ResponsPlayerFacebookFriendList(WWW respons){
		APIPlayerFaceookFriendRes res = NetworkProcesser.RecvProcess<APIPlayerFaceookFriendRes> (respons);
		if (res.result == (int)ResponseCode.NONE) {
			facebookGameFriendList = res.field;
			InitFacebookScrollView();
		}
	}

	private void InitFacebookScrollView(){
		if (!Singleton<FacebookManager>.Instance.IsLogin ())
			return;

		foreach(APIPlayerFaceookFriendRes.Field info in facebookGameFriendList){
			GameObject itemOb = NGUITools.AddChild(uiGrid_.gameObject, facebookScrollItem);
			// Each server entry must match a friend cached by FacebookManager, because the item
			// reads the name from that entry. On the first miss the loop stops, so the remaining
			// entries and the grid reposition are skipped.
			if(Singleton<FacebookManager>.Instance.GetFriendInfoById(info.fb_id) == null) {
				CLog.Log("InitFacebookScrollView - Facebook Friend Error",CLog.LEVEL.ERROR);
				return;
			}

			Texture profPhoto = Singleton<FacebookManager>.Instance.GetFriendInfoById(info.fb_id).photo_;
			itemOb.GetComponent<FacebookFriendScrollItem>().InitItem(this,
			                                                         Singleton<FacebookManager>.Instance,
			                                                         info.fb_id, info.player_id, info.level);
		}
		uiGrid_.repositionNow = true;
	}

	/// <summary>
	/// FacebookFriendScrollItem calls this after destroying itself on a successful request, so the
	/// grid closes the gap.
	/// </summary>
	public void UpdateScrollView() {
		uiGrid_.repositionNow = true;
	}

	////////////////// Facebook

	public void FacebookLogin() {
		networkLoadingOb_.SetActive (true);
		// Clearing first stops handlers left from an earlier attempt from firing again, since the
		// three subscriptions below use +=.
		Singleton<FacebookManager>.Instance.CallbackClear ();	
		Singleton<FacebookManager>.Instance.loginCallback_ += FacebookLoginCallback;
		Singleton<FacebookManager>.Instance.requestMyInfoCallback_ += FacebookMyInfoCallback;
		Singleton<FacebookManager>.Instance.requestFriendInfoCallback_ += FacebookFriendInfoCallback;
		Singleton<FacebookManager>.Instance.Login ();
	}

	void FacebookLoginCallback(bool bSuc) {
		CLog.Log ("Facebook Login : " + bSuc,CLog.LEVEL.NORMAL);
		if (bSuc) {
			Singleton<FacebookManager>.Instance.RequestMyInfo ();
		} else {
			// A failed login only hides the loading overlay; the login button stays visible for
			// another try.
			networkLoadingOb_.SetActive (false);
		}
	}

	void FacebookMyInfoCallback(FacebookManager.FacebookUserInfo info) {
		// A null profile skips the registration and the id update, but the friend info request
		// below still runs, so the chain still reaches FacebookFriendInfoCallback.
		if (info != null) {
			RegistFacebookId ();
			Singleton<UserInfoManager>.Instance.FacebookId = info.id_;
		}
		Singleton<FacebookManager>.Instance.RequestFriendInfo (); 
	}

	void RegistFacebookId() {
		if (!Singleton<FacebookManager>.Instance.IsLogin ())
			return;

		APIPlayerFacebookRegistReq req = new APIPlayerFacebookRegistReq();
		// The id comes from FacebookManager's own profile, not from UserInfoManager, so it does
		// not depend on the assignment that follows the call in FacebookMyInfoCallback.
		req.facebook_id = Singleton<FacebookManager>.Instance.GetMyFacebookInfo ().id_;
		NetworkProcesser.SendProcess ("player_facebook_id_regist/", req, ResponseRegistFacebookId, false);
	}
	
	void ResponseRegistFacebookId(WWW respons){
		APIPlayerFacebookRegistRes res = NetworkProcesser.RecvProcess<APIPlayerFacebookRegistRes>(respons, null, false);
		if(res.result != (int)ResponseCode.NONE){
			CLog.Log("ResponseRegistFacebookId Fail", CLog.LEVEL.WARNING);
		}
	}

	void FacebookFriendInfoCallback(List<FacebookManager.FacebookUserInfo> infoList) {
		// The overlay is hidden here, at the end of the login chain, and not when the server reply
		// for the friend list arrives.
		facebookLoginButton_.SetActive (false);
		RequestPlayerFacebookFriendList ();
		networkLoadingOb_.SetActive (false);
	}
}
