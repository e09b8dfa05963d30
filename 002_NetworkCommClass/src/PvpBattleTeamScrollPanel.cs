/*
 * Fills an NGUI grid with one PvpFriendItem per friend from UserInfoManager's cached list, each
 * showing the friend's name, level, rounded photo and PvP wait time. Start builds the grid from
 * the cache, while ResponsFriendAll replaces the cached list with the server's friend_all data and
 * then rebuilds the grid the same way.
 */
using UnityEngine;
using System.Collections.Generic;

public class PvpBattleTeamScrollPanel : MonoBehaviour {
	
	public GameObject pvpBattleItemPrefab_;
	public UIGrid uiGrid_;
	
	void Start () {
		InitScrollView();
	}

	private void RequstFriendAll()
	{
		APIFriendAllReq request = new APIFriendAllReq();

		NetworkProcesser.SendProcess("friend_all/", request, ResponsFriendAll, true);
	}

	private void ResponsFriendAll(WWW respons)
	{
		APIFriendAllRes response = NetworkProcesser.RecvProcess<APIFriendAllRes>(respons, enableErrorCheck: true, enableRecv: true);

		if(response.result == 0)
		{
			List<FriendInfo> friendList = new List<FriendInfo>();

			for (int i = 0; i < response.field.Count; i++)
			{
				FriendInfo friendInfo = new FriendInfo();
				friendInfo.friendId_ = response.field[i].player_id ;
				friendInfo.facebookId_ = response.field[i].fb_id ;
				friendInfo.level_ = response.field[i].level ;
				friendInfo.nickname_ = response.field[i].nick;
				friendInfo.stageId_ = response.field[i].stage_id ;
				friendInfo.profileUnitId_ = response.field[i].profile_unit_id ;
				// The server's numeric player_type is cast directly to Define.PlayerType.
				friendInfo.playerType_ = (Define.PlayerType)response.field[i].player_type ;
				friendInfo.helpRemainSec_ = response.field[i].help_remaining_time ;
				friendInfo.pvpRemainSec_ = response.field[i].pvp_remaining_time ;

				friendList.Add(friendInfo);
			}

			Singleton<UserInfoManager>.Instance.SetFriendList(friendList);

			InitScrollView();
		}
	}

	private void ClearItem()
	{
		// Unity's Destroy takes effect after the current frame, so childCount stays the same
		// during the loop and every old child is removed.
		for (var i = 0; i < uiGrid_.transform.childCount; i++)
		{
			Destroy(uiGrid_.GetChild(i).gameObject);
		}
	}

	public void InitScrollView()
	{
		ClearItem();

		foreach (FriendInfo friendInfo in Singleton<UserInfoManager>.Instance.GetFriendList())
		{
			GameObject temp = NGUITools.AddChild(uiGrid_.gameObject, pvpBattleItemPrefab_);
			temp.GetComponent<PvpFriendItem>().InitItem(friendInfo.friendId_, friendInfo.nickname_, friendInfo.level_, Singleton<UserInfoManager>.Instance.GetFriendPhotoCornerRound(friendInfo.friendId_),friendInfo.pvpRemainSec_);
		}
		
		// repositionNow lays the new children out on the grid's next update, and ResetPosition
		// moves the parent scroll view back to its start.
		uiGrid_.repositionNow = true;
		uiGrid_.transform.parent.GetComponent<UIScrollView>().ResetPosition();
	}

	void Update () {
	
	}
}
