/*
 * Opens the team settings panel. The panel is created once under parentPanel_, and later clicks
 * reopen it. When the panel confirms, the callback writes the leader slot and members into the
 * player's team in UserInfoManager. It then sends "player_team_edit/" and stores the coin balances
 * that come back.
 */
using UnityEngine;
using System.Collections.Generic;

public class LobbyGroupButton : MonoBehaviour 
{
	public GameObject teamsettingPrefab_;
	public Transform parentPanel_;

	/// <summary>
	/// Stays null until the first click, so the panel is created and set up only once.
	/// </summary>
	TeamSettingPanel instancePanel_;

	public void OnClick()
	{
        //チームの設定画面を開くメソッド
		if(instancePanel_ == null)
		{
			GameObject teamsettingObject = NGUITools.AddChild(parentPanel_.gameObject, teamsettingPrefab_);

			instancePanel_ = teamsettingObject.GetComponent<TeamSettingPanel>();

            //編成パネルを取得し、リスト形式でユニットを表示するそのリストのソート条件などを設定する
			instancePanel_.InventoryPanelSetting(
			                // 構築する編成の取得(UserInfoManagerの探索入り)
                UserInfoManager.Instance.GetMyTeam(),
                //閉じる（OK）ときに、実行してくれるメソッドを設定する。
                OnCallbackByTeamSettingPanel
                );
			instancePanel_.OpenPanel(true);
		}else{
			instancePanel_.OpenPanel(true);
		}
	}
	
    /// <summary>
    /// Slots follow list order, and a null entry stores unique id 0. For example, [A, null, B] sets
    /// slot 0 to A's id, slot 1 to 0 and slot 2 to B's id.
    /// </summary>
    public void OnCallbackByTeamSettingPanel(List< PlayerUnitData > teamunitlist, int slotindex)
    {
		Singleton<UserInfoManager>.Instance.GetMyTeam().SetLeaderSlot(slotindex);
		// member
		int count = 0;
        foreach(PlayerUnitData uinfo in teamunitlist)
		{
            if( uinfo == null)
            {
                Singleton<UserInfoManager>.Instance.GetMyTeam().SetTeamUnit(count++, 0);
                continue;
            }
			Singleton<UserInfoManager>.Instance.GetMyTeam().SetTeamUnit(count++, uinfo.UniqueID);
		}
        //パケットでユニット情報を設定した結果を送信する
		RequestTeamEdit( Singleton<UserInfoManager>.Instance.GetMyTeam() );
	}

    //私の編成のデータソースをその時のデータで設定して送信する
	void RequestTeamEdit( PlayerTeamData teamdata )
	{
		APIPlayerTeamEditReq sendData = new APIPlayerTeamEditReq();
		
		sendData.team_id = teamdata.teamId;
		// Exactly five slots are read, so the team list must have at least five entries.
		sendData.slot1 = teamdata.myTeamUnitListByUniqueId[0];
		sendData.slot2 = teamdata.myTeamUnitListByUniqueId[1];
		sendData.slot3 = teamdata.myTeamUnitListByUniqueId[2];
		sendData.slot4 = teamdata.myTeamUnitListByUniqueId[3];
		sendData.slot5 = teamdata.myTeamUnitListByUniqueId[4];
		// The server's leader_slot is one more than GetLeaderSlot(true): index 0 is sent as 1.
		sendData.leader_slot = teamdata.GetLeaderSlot( true ) + 1;
		
		NetworkProcesser.SendProcess( "player_team_edit/", sendData, ResponseTeamEdit ); // 送信
	}

    //帰ってきたメッセージでコインを再設定してコンソール上で処理終わったと表示してくれるメソッド
	void ResponseTeamEdit( WWW respons )
	{
        APIPlayerTeamEditRes res = NetworkProcesser.RecvProcess<APIPlayerTeamEditRes>( respons );
		
		if( res.result == 0 )
		{
			// Coins are updated only when the response has a field list. A nonzero result changes
			// nothing.
			if( res.field != null )
			{
				UserInfoManager.Instance.Coin = res.field[0].coin;
				UserInfoManager.Instance.FreeCoin = res.field[0].coin_free;
			}

			CLog.Log( "ResponseTeamEdit Success", CLog.LEVEL.NORMAL );
		}
	}
}
