/*
 * Wraps the Facebook SDK for login, profile and friend lookups, invites, screenshot posts and feed
 * links, and reports each result through a public Action field that callers set beforehand. Init
 * and Login do nothing when their Action is null. The own profile, the friend list and the
 * invitable list are cached in fields and returned by the getters. Profile pictures are fetched
 * afterwards into the cached entries. The friend request needs the own profile first, since it
 * filters out that id.
 */
using UnityEngine;
using System.Collections;
using JsonFx.Json;
using System.Collections.Generic;
using System;
using Facebook;

public class FacebookManager : Singleton<FacebookManager>
{
	/// <summary>
	/// Cached profile; photo_ stays null until its separate picture request returns.
	/// </summary>
	public class FacebookUserInfo
	{
		public string id_;
		public string name_;
		public Texture2D photo_;
	}
	
	/// <summary>
	/// index_ is the entry's position in the invitable_friends response, and photoUrl_ comes from
	/// its picture data.
	/// </summary>
	public class FacebookInvitableInfo
	{
		public int index_;
		public string idToken_;
		public string userName_;
		public string photoUrl_;
		public Texture2D photo_;
	}
	
	private FacebookUserInfo myFacebookInfo_;
	List<FacebookUserInfo> friendInfoList_;
	List<FacebookInvitableInfo> invitableFriendInfoList_;

	public Action initCallback_;
	public Action<bool> loginCallback_;
	public Action<FacebookUserInfo> requestMyInfoCallback_;
	public Action<List<FacebookUserInfo>> requestFriendInfoCallback_;
	public Action<List<FacebookInvitableInfo>> requestInvitableFriendInfoCallback_;
	public Action<string> requestInviteCallback_;
	public Action<bool> postScreenCallback_;
	public Action<bool> feedLinkScreenCallback_;


	protected override void OnAwake()
	{
		DontDestroyOnLoad( this );
	}
	
	public void Init()
	{
		// Without initCallback_ the SDK is not initialized at all; when the SDK is already
		// initialized, the callback runs immediately.
		if( initCallback_ == null ) return;
		if( !FB.IsInitialized )
		{
			FB.Init( OnInitComplete, OnHideUnity );
		}
		else
			initCallback_();
	}
	public bool IsLogin()
	{
		return FB.IsLoggedIn;
	}
	
	public void Login()
	{
		if( loginCallback_ == null ) return;
		
		if( !FB.IsLoggedIn )
		{
			// Requests only the user_friends permission; LoginCallback reports the outcome.
			FB.Login( "user_friends", LoginCallback );
		}
		else
		{
			loginCallback_(true);
		}
	}
	
	/// <summary>
	/// The cached own profile is kept. Only the two friend lists are emptied, and the same list
	/// objects stay in place for anyone holding earlier references.
	/// </summary>
	public void Logout()
	{
		FB.Logout();
		if( friendInfoList_ != null )
			friendInfoList_.Clear();
		if( invitableFriendInfoList_ != null )
			invitableFriendInfoList_.Clear();
	}
	
	public void RequestMyInfo()
	{
		if( !FB.IsLoggedIn ) return;
		FB.API( "/me?fields=id,first_name", HttpMethod.GET, MyInfoCallback );
	}
	
	public void RequestFriendInfo()
	{
		if( !FB.IsLoggedIn ) return;
		FB.API( "/me/friends?fields=name,id", HttpMethod.GET, FriendInfoCallback );
	}

	public void RequestInvitableFriendInfo()
	{
		if( !FB.IsLoggedIn ) return;
		FB.API( "me/invitable_friends", HttpMethod.GET, InvitableFriendInfoCallback );
	}
	
	/// <summary>
	/// Sends one app request with the message "Invite" to the single id token, which comes from the
	/// invitable list.
	/// </summary>
	public void InviteFirend( string idToken )
	{
		if( !FB.IsLoggedIn ) return;
		string[] opponentArray = { idToken }; 
		FB.AppRequest("Invite",opponentArray, null, null, 0, string.Empty, string.Empty, InviteCallback);
	}
	
	public void PostingScreen( string comment )
	{
		if( !FB.IsLoggedIn ) return;
		// Starts TakeScreenshot by name, so that method must keep its name and its single string
		// parameter.
		StartCoroutine( "TakeScreenshot" , comment );
	}
	
	/// <summary>
	/// Only the link, its name, description and picture are filled; every other feed field is sent
	/// empty.
	/// </summary>
	public void FeedLink( string linkeName , string linkUrl , string linkComment , string imageUrl)
	{
		string link = linkUrl;
		string image = imageUrl;
		FB.Feed(
			toId:string.Empty, //送信先    string型でnullかstring.Empty
			link:link, //係留URLへの付与    string型でnullかstring.Empty
			linkName:linkeName, //係留ページの表示名    string型でnullかstring.Empty
			linkCaption:string.Empty, //係留ページのキャプション    string型でnullかstring.Empty
			linkDescription:linkComment, //係留ページの説明欄    string型でnullかstring.Empty
			picture:image, //投稿への添付画像への係留URLへの付与    string型でnullかstring.Empty
			mediaSource:string.Empty, //動画添付時に動画への係留URLへの付与    string型でnullかstring.Empty
			actionName:string.Empty, //アクションの表示名（例えばシェア）    string型でnullかstring.Empty
			actionLink:string.Empty, //アクションのURL    string型でnullかstring.Empty
			reference:string.Empty, //投稿の分類タイプ(なんでも良い) string型でnullかstring.Empty
			properties:null, // .NET 3.5以上適用。カスタムアトリビューション
			callback:FeedLinkCallback //完了時のコールバック(ストリーム)    FacebookDelegateか指定なしのみ
		);
	}
	
	void OnInitComplete()
	{
		if( initCallback_ == null )
			return;
		
		initCallback_();
	}
	
	void OnHideUnity( bool isGameShown )
	{
	}
	
	void LoginCallback( FBResult result )
	{
		if( loginCallback_ == null ) return;
		
		if( FB.IsLoggedIn ){
			loginCallback_(true);	
		}else{
			loginCallback_(false);		
		}
	}
	
	void MyInfoCallback( FBResult result )
	{
		// A response text of at most one character counts as no data, and null is reported.
		if( result.Text.Length <= 1 )
		{
			if( requestMyInfoCallback_ != null )
				requestMyInfoCallback_(null);
			return;
		}
		
		var dict = JsonReader.Deserialize<Dictionary<string, object>>( result.Text );
		
		// The same object is reused across calls, so earlier holders see the updated id and name.
		if( myFacebookInfo_ == null )
			myFacebookInfo_ = new FacebookUserInfo();
		
		myFacebookInfo_.id_    = (string)dict[ "id" ];
		myFacebookInfo_.name_  = (string)dict[ "first_name" ];
		// The picture loads separately, so photo_ may still be null when requestMyInfoCallback_
		// runs.
		StartCoroutine( "RequestMyPhoto" );
		if( requestMyInfoCallback_ != null )
			requestMyInfoCallback_(myFacebookInfo_);
	}
	
	void FriendInfoCallback( FBResult result )
	{
		if( result.Error != null ) {
			if( requestFriendInfoCallback_ != null )
				requestFriendInfoCallback_(null);
			return;
		}
		
		if( friendInfoList_ == null )
			friendInfoList_ = new List<FacebookUserInfo>();
		else
			friendInfoList_.Clear();
		
		// An empty friend array is detected by a text match before parsing; that case reports null
		// rather than an empty list.
		if( result.Text.IndexOf( "\"data\":[]" ) != -1 )
		{
			//友人がいなかったら
			if( requestFriendInfoCallback_ != null )
				requestFriendInfoCallback_(null);
			return;
		}
	
		var friendList_ = JsonReader.Deserialize<Dictionary<string, object>>( result.Text );
		var profiles = (Dictionary<string, object>[])friendList_[ "data" ];
		var listMaxNum_ = profiles.Length;
		
		for (var i = 0; i != listMaxNum_; ++i)
		{
			var friendInfo = new FacebookUserInfo();
			friendInfo.name_ = (string)profiles[ i ][ "name" ];
			friendInfo.id_ =   (string)(profiles[ i ][ "id" ]);
			// Reads myFacebookInfo_.id_, so RequestMyInfo must have completed first; the user's
			// own entry is left out.
			if( friendInfo.id_ == myFacebookInfo_.id_ ) continue;
			
			
			friendInfoList_.Add( friendInfo );
			// Count - 1 is the index of the entry just added, which the photo request later writes
			// into.
			StartCoroutine( "RequestFriendPhoto", friendInfoList_.Count - 1 );
		}

		if( requestFriendInfoCallback_ != null )
			requestFriendInfoCallback_(friendInfoList_);
	}
	
	void InvitableFriendInfoCallback( FBResult result )
	{
		// On error nothing is reported, not even null.
		if( result.Error != null ) {
			return;
		}
		
		if( invitableFriendInfoList_ == null )
			invitableFriendInfoList_ = new List<FacebookInvitableInfo>();
		else
			invitableFriendInfoList_.Clear();
		
		if( result.Text.IndexOf( "\"data\":[]" ) != -1 )
		{
			//友人がいなかったら
			if( requestInvitableFriendInfoCallback_ != null )
				requestInvitableFriendInfoCallback_(null);
			return;
		}
		
		var friendList_ = JsonReader.Deserialize<Dictionary<string, object>>( result.Text );
		var profiles = (Dictionary<string, object>[])friendList_[ "data" ];
		var listMaxNum_ = profiles.Length;

		for (var i = 0; i < listMaxNum_; ++i)
		{
			FacebookInvitableInfo info = new FacebookInvitableInfo();
			info.index_ = i;
			info.idToken_ = (string)profiles[ i ][ "id" ];
			info.userName_ = (string)profiles[ i ][ "name" ];
			// The casts expect each entry to carry picture.data.url.
			var picture = (Dictionary<string, object>)profiles[ i ][ "picture" ];
			var data    = (Dictionary<string, object>)picture["data"];
			info.photoUrl_  = (string)data["url"];
			
			invitableFriendInfoList_.Add(info);
		}
		if( requestInvitableFriendInfoCallback_ != null )
			requestInvitableFriendInfoCallback_(invitableFriendInfoList_);
	}
	
	void InviteCallback( FBResult result )
	{
		if( result.Error != null ) {
			return;
		}
		var dict_ = JsonReader.Deserialize<Dictionary<string, object>>( result.Text );
	}
	
	void ScreenshotPostCallback( FBResult result )
	{
		if( result.Error == null )
		{
			// Reports true when the SDK returned no error.
			postScreenCallback_(true);
		}
		else
		{
			postScreenCallback_(false);
		}
	}
	
	void FeedLinkCallback( FBResult result )
	{
		// Only failure is reported; a successful feed post triggers no callback.
		if( result.Error != null ) {
			feedLinkScreenCallback_(false);
		}
	}

	// My
	IEnumerator RequestMyPhoto()
	{
		FB.API( "/me/picture", HttpMethod.GET, (FBResult MyPictureCallback) => {
			myFacebookInfo_.photo_ = MyPictureCallback.Texture;
		} );
		yield return 0;
	}
	
	// friends
	IEnumerator RequestFriendPhoto( int friendListId )
	{
		FB.API( "/" + friendInfoList_[ friendListId ].id_ + "/picture", HttpMethod.GET, (FBResult PictureCallback) => {
			friendInfoList_[friendListId].photo_ = PictureCallback.Texture;
		} );
		yield return 0;
	}
	
	IEnumerator DownloadInvitableFriendPhoto( FacebookInvitableInfo info )
	{
		WWW www = new WWW(info.photoUrl_);
		www.LoadImageIntoTexture(info.photo_);
		yield return 0;
	}
	
	IEnumerator TakeScreenshot( string comment )
	{
		// Waits for the end of the frame so ReadPixels copies the fully rendered screen.
		yield return new WaitForEndOfFrame();
		var width = Screen.width;
		var height = Screen.height;
		var tex = new Texture2D( width, height, TextureFormat.RGB24, false );
		// Read screen contents into the texture
		tex.ReadPixels( new Rect( 0, 0, width, height ), 0, 0 );
		tex.Apply();
		byte[] screenshot = tex.EncodeToPNG();
		
		var wwwForm = new WWWForm();
		// The PNG goes in the image field with the comment as message, and is posted to the user's
		// photos.
		wwwForm.AddBinaryData( "image", screenshot, "temp.png");
		wwwForm.AddField("message", comment);
		
		FB.API( "me/photos", HttpMethod.POST, ScreenshotPostCallback, wwwForm );
	}
	
	public FacebookUserInfo GetMyFacebookInfo()
	{
		return myFacebookInfo_;
	}
	
	public List<FacebookUserInfo> GetFriendInfoList()
	{
		return friendInfoList_;
	}
	
	public List<FacebookInvitableInfo> GetInvitableInfoList(){
		return invitableFriendInfoList_;
	}
	
	public FacebookUserInfo GetFriendInfoById(string id)
	{
		// Returns the first friend with this id, or null; the friend list must already be loaded.
		for (int i = 0; i < friendInfoList_.Count; ++i)
		{
			if (friendInfoList_ [i].id_ == id)
			{
				return friendInfoList_ [i];
			}
		}
		return null;
	}
	
	public void CallbackClear()
	{
		initCallback_ = null;
		loginCallback_ = null;
		requestMyInfoCallback_ = null;
		requestFriendInfoCallback_ = null;
		requestInvitableFriendInfoCallback_ = null;
		requestInviteCallback_ = null;
		postScreenCallback_ = null;
		feedLinkScreenCallback_ = null;
	}
}
