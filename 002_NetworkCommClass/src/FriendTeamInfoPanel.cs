/*
 * Shows a friend's current team in a dialog and lets the player unfriend them. InitPanel stores
 * the friend id in friendId_, which both server requests later read, sends the team request and
 * fills the header labels. The team response callback builds one item per unit under the grid.
 * Unfriending goes through a yes/no dialog and then a delete request. Its response updates local
 * friend data, closes the dialog and refreshes the friend list panel if it is in the scene.
 */
using UnityEngine;

public class FriendTeamInfoPanel : DialogBase
{
	public GameObject itemPrefab_ = null;
	public UIGrid uiGrid_ = null;

	private string friendId_;

	public UISprite backgroundSprite_;
	public UILabel userLvLabel_;
	public UILabel usernickLabel_;

	public FriendTeamInfoPanel()
	{

	}

	public void InitPanel( string friendId, string nick, int level)
	{
		friendId_ = friendId;

		// The request is asynchronous, so the labels below are set before the unit list arrives.
		RequestFriendTeamInfo();
		
		userLvLabel_.text = "Lv." + level;
		usernickLabel_.text = nick;
	}

	void InitFriendUnitList( System.Collections.Generic.List<APICurrentTeamUnitRes.Field> fieldList)
	{
		foreach( APICurrentTeamUnitRes.Field field in fieldList)
		{
			GameObject item = NGUITools.AddChild( uiGrid_.gameObject, itemPrefab_);

			FriendTeamInfoUnitItem script = item.GetComponent<FriendTeamInfoUnitItem>();
			script.InitItem( new PlayerUnitData( 0, field.unit_id, 0, field.level, field.sc_count));
		}

		// revice grid
		uiGrid_.repositionNow = true;
	}

	void RequestFriendTeamInfo()
	{
		APICurrentTeamUnitReq req = new APICurrentTeamUnitReq();
		req.target_player_id = friendId_;
		
		NetworkProcesser.SendProcess( "current_team_unit/", req, new System.Action<WWW>(ResponstFriendTeamInfo), true);
	}	
	void ResponstFriendTeamInfo( WWW respons)
	{
		APICurrentTeamUnitRes res = NetworkProcesser.RecvProcess<APICurrentTeamUnitRes>( respons);
		// On any other result code nothing is built and the grid stays empty.
		if (res.result == (int)ResponseCode.SUCCESS) {
						
			InitFriendUnitList( res.field);
		} 
	}


	public override void Close( bool bAni)
	{
		// bAni is ignored; the dialog always closes with animation.
		base.Close( true);
	}

	public void OnDeleteFriend()
	{
		Singleton<DialogManager>.Instance.AddDialog( "DefaultYesNo", "本当にお別れする？", DeleteFriendMsgBoxCallback, Dialog.Option.NONE);
	}

	public void DeleteFriendMsgBoxCallback( string buttonId)
	{
		if (buttonId == "Yes") {
			RequestFriendDelete();
		}
	}

	void RequestFriendDelete()
	{
		APIFriendDeleteReq req = new APIFriendDeleteReq();
		req.friend_id = friendId_;
		
		NetworkProcesser.SendProcess( "friend_delete/", req, new System.Action<WWW>(ResponstFriendDelete), true);
	}

	void ResponstFriendDelete( WWW respons)
	{
		// FAILED_FIND_FRIEND is passed to RecvProcess and then treated like success, so a friend
		// already gone on the server is still removed locally.
		APIFriendDeleteRes res = NetworkProcesser.RecvProcess<APIFriendDeleteRes>( respons, new ResponseCode[]{ ResponseCode.FAILED_FIND_FRIEND});
		if (res.result == (int)ResponseCode.SUCCESS || res.result == (int)ResponseCode.FAILED_FIND_FRIEND) {
			Singleton<UserInfoManager>.Instance.RemoveFriend( friendId_);
			Close( true);

			GameObject friendPanelOb = GameObject.Find("FriendPanel");
			if( friendPanelOb != null){
				friendPanelOb.GetComponent<FriendScrollViewPanel>().InitFriendScrollView();
			}
		}
	}
}
