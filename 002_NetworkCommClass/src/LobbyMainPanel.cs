/*
 * Drives the lobby screen. On start it frees cached prefabs and unused assets, starts the tutorial
 * step that follows the saved one, and sets the level label and notification marks. It then begins
 * a chain of server requests in which each response handler sends the next request: gifts, raids,
 * friends, friend requests, event stages. The gift step always continues, but the others continue
 * only on a zero result code, so one failure skips every later step. Enabling the panel fetches
 * the helper list when none is cached, and Update switches the unit mark on once unit data turns
 * new.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using FiveRocksUnity;

public class LobbyMainPanel : MonoBehaviour
{
	/// <summary>
	/// レベル表示ラベル
	/// </summary>
	[SerializeField]
	UILabel levelLabel_;

	/// <summary>
	/// プロフィール画像
	/// </summary>
	[SerializeField]
	UITexture photoTexture_;

	// 左メニュー
	[SerializeField]
	GameObject leftSideMenu_;

	/// <summary>
	/// Shown only after the event stage response lists at least one stage; its parent must carry a
	/// UIGrid, which is repositioned after that response.
	/// </summary>
	[SerializeField]
	GameObject eventStageButton_;

	/// <summary>
	/// グループボタンお知らせマーク
	/// </summary>
	public GameObject groupButtnNewMark_;

	/// <summary>
	/// ギフトボタンお知らせマーク
	/// </summary>
	public GameObject giftButtnNewMark_;

	/// <summary>
	/// レイドボタンお知らせマーク
	/// </summary>
	public GameObject raidButtnNewMark_;

	/// <summary>
	/// 宝箱ボタンお知らせマーク
	/// </summary>
	public GameObject treasureButtnNewMark_;

	/// <summary>
	/// フレンドお知らせマーク
	/// </summary>
	public GameObject friendNewMark_;

	/// <summary>
	/// レイドの数ラベル
	/// </summary>
	public UILabel raidCountLabel_;

	/// <summary>
	/// レイドボタン
	/// </summary>
	public GameObject raidButton_;
	
	// Use this for initialization
	void Start ()
	{
		// Drops prefab caches and battle loading data and forces a garbage collection before
		// UnloadUnusedAssets, because that call only frees assets nothing still references.
		Singleton <PrefabManager>.Instance.Clear();
		BattleLoadingMain.Clear();
		System.GC.Collect();
		Resources.UnloadUnusedAssets();
		Singleton <SoundManager>.Instance.StopEffectLoopAll();

        // In review mode the tutorial triggers and the raid boss dialog are skipped entirely.
        if( Singleton< GlobalSceneDataManager >.Instance.forReviewMode )
        {
        }
		else
		{
		// -------------------------------チュートリアルここから--------------------------------------
		if( Singleton<UserInfoManager>.Instance.TutorialStep == 0 )		// 強制ログインお疲れチュートリアル
		{
            // Each saved step starts the one after it: 0 starts 1, 19 starts 20, 30 starts 31, 47
            // starts 48, 62 starts 63, 64 starts 65, and both 69 and 72 start 73; any other step
            // starts nothing.
            Singleton<TutorialManager>.Instance.StartToStep(1);
		}
		// リセマラ抜擢リーダーチュートリアル
		else if( Singleton<UserInfoManager>.Instance.TutorialStep == 19 )
		{
            Singleton<TutorialManager>.Instance.StartToStep(20);
		}
		// リーダー交換チュートリアル
		else if( Singleton<UserInfoManager>.Instance.TutorialStep == 30 )
		{
			Singleton<TutorialManager>.Instance.StartToStep(31);
		}
		// チーム編成紹介チュートリアル
		else if( Singleton<UserInfoManager>.Instance.TutorialStep == 47 )
		{
            Singleton<TutorialManager>.Instance.StartToStep(48);
		}
		// ガチャ紹介チュートリアル
		else if( Singleton<UserInfoManager>.Instance.TutorialStep == 62 )
		{
			Singleton<TutorialManager>.Instance.StartToStep(63);
		}
		// ガチャ紹介チュートリアル２
		else if( Singleton<UserInfoManager>.Instance.TutorialStep == 64 )
		{
			Singleton<TutorialManager>.Instance.StartToStep(65);
		}
		// スキル強化による結束率上昇チュートリアル
		else if( Singleton<UserInfoManager>.Instance.TutorialStep == 69
			|| Singleton<UserInfoManager>.Instance.TutorialStep == 72 )
		{
			Singleton<TutorialManager>.Instance.StartToStep(73);
		}

		if( Singleton< GlobalSceneDataManager >.Instance.raidBossAppearance )
		{
			Singleton<DialogManager>.Instance.AddDialog( "RaidBossAppearanceDlg" );
		}
		}
		// Cleared in both modes, so each raised flag shows the raid boss dialog at most once.
		Singleton< GlobalSceneDataManager >.Instance.raidBossAppearance = false;

		// -------------------------------チュートリアルここまで--------------------------------------
		
		if( Singleton<UserInfoManager>.Instance.CurrentStage > ScCommValuse.lastStage_ )
		{
			// Clamps the current stage so it never points past ScCommValuse.lastStage_.
			Singleton<UserInfoManager>.Instance.CurrentStage = ScCommValuse.lastStage_;
		}

		Singleton<SoundManager>.Instance.PlayAssetbundleBGM(SoundManager.BGM_INDEX.LOBBY);
		// Level 12 shows as "LV 12".
		levelLabel_.text = "LV " + Singleton<UserInfoManager>.Instance.Level;
		
		if( Singleton<NewMarkManager>.Instance.GetNewInfo( NewMarkManager.Kind.UNIT ).IsNew() )
		{
			groupButtnNewMark_.SetActive( true );
		}
		else
		{
			groupButtnNewMark_.SetActive( false );
		}

		if( Singleton<NewMarkManager>.Instance.GetNewInfo( NewMarkManager.Kind.TREASURE ).IsNew() )
		{
			treasureButtnNewMark_.SetActive( true );
		}
		else
		{
			treasureButtnNewMark_.SetActive( false );
		}

		// Kept hidden until ResponsRaidBossList finds at least one raid entry.
		raidButton_.gameObject.SetActive( false );

        RequestGiftList();

        // GetInt returns 0 when the key is absent, so only a saved value of 2 sends the Tutorial_3
        // event, and storing 3 keeps it from being sent again.
        int tutorialStep = PlayerPrefs.GetInt("frlog_play_step");
        if ( tutorialStep == 2 )		// befor step 2
        {
            CLog.Log("FiveRocksUnity.FiveRocks : Tutorial_3", CLog.LEVEL.NORMAL);
            FiveRocksUnity.FiveRocks.TrackEvent("Tutorial", "Tutorial_3", 0);
            PlayerPrefs.SetInt("frlog_play_step", 3);        // befor step 3
        }
	}

    /// <summary>
    /// フレンド情報リクエスト
    /// </summary>
	void RequestMyFriend()
	{
		var request = new APIFriendAllReq();
		NetworkProcesser.SendProcess( "friend_all/", request, ResponsFriendAll );
	}

    /// <summary>
    /// フレンド情報レスポンス
    /// </summary>
    /// <param name="respons"></param>
	void ResponsFriendAll( WWW respons )
	{
		// Copies each server entry into a FriendInfo and replaces the stored friend list; only a
		// successful reply moves on to incoming friend requests.
		var result = NetworkProcesser.RecvProcess<APIFriendAllRes>( respons );
		if( result.result == 0 )
		{
			List<FriendInfo> friends = new List<FriendInfo>();
			for( int index = 0; index < result.field.Count; index++ )
			{
				var info = new FriendInfo();
				info.friendId_ = result.field[ index ].player_id;
				info.facebookId_ = result.field[ index ].fb_id;
				info.level_ = result.field[ index ].level;
				info.nickname_ = result.field[ index ].nick;
				info.stageId_ = result.field[ index ].stage_id;
				info.profileUnitId_ = result.field[ index ].profile_unit_id;
				info.playerType_ = (Define.PlayerType)result.field[ index ].player_type;
                info.helpRemainSec_ = result.field[index].help_remaining_time;
                info.pvpRemainSec_ = result.field[index].pvp_remaining_time;

				friends.Add( info );
			}
			
			Singleton< UserInfoManager >.Instance.SetFriendList( friends );

			// This only turns the friend mark on; nothing here switches it off.
			if( Singleton< NewMarkManager >.Instance.GetNewInfo( NewMarkManager.Kind.FRIEND ).IsNew() )
			{
				friendNewMark_.SetActive( true );
			}

			RequestRecvRequestFriend();
		}
	}

	// フレンド申請情報リクエストリクエスト
	void RequestRecvRequestFriend()
	{
		APIFriendRequestReceiveAllReq request = new APIFriendRequestReceiveAllReq();
		NetworkProcesser.SendProcess( "friend_request_receive_all/", request, ResponsFriendRequestReceiveAll );
	}
	
	// フレンド申請情報リクエストレスポンス
	void ResponsFriendRequestReceiveAll( WWW respons )
	{
		var result = NetworkProcesser.RecvProcess< APIFriendRequestReceiveAllRes >( respons );
		if( result.result == 0 )
		{
			if( result.field.Count > 0 )
			{
				foreach( var application in result.field )
				{
					// Each request is keyed as "Invite" plus the sender's player_id; only an
					// unseen key is recorded, together with "InviteMessageNew", and lights the
					// friend mark, so a request already recorded does not light it again.
					var newInfoFriend = Singleton< NewMarkManager >.Instance.GetNewInfo( NewMarkManager.Kind.FRIEND );
					if ( !newInfoFriend.IsContainId( "Invite" + application.player_id ) )
					{
						newInfoFriend.AddData( "Invite"  + application.player_id );
						newInfoFriend.AddData( "InviteMessageNew" );
						friendNewMark_.SetActive( true );
					}
				}
			}

			// Event stages are requested only after a successful friend request reply.
			RequestEventStageInfo();
		}
	}

	/// <summary>
	/// レイド情報リクエスト
	/// </summary>
	void RequestRaidBossList()
	{
		var request = new APIRaidAllReq();
		NetworkProcesser.SendProcess( "raid_all/", request, ResponsRaidBossList );
	}
	
	/// <summary>
	/// レイド情報レスポンス
	/// </summary>
	/// <param name="respons"></param>
	void ResponsRaidBossList( WWW respons )
	{
		var result = NetworkProcesser.RecvProcess<APIRaidAllRes>( respons );

		// Stays 0 when the reply fails, which hides the raid mark below.
		uint raidCount = 0;
		if( result.result == 0 )
		{
			foreach( var info in result.field )
			{
				// Only raids whose status reads "playing" in any letter case are counted. With
				// three raids, two of them "Playing", the label shows 2 and the mark is lit. The
				// button appears for any raid entry, even one not playing.
				if( info.status.ToLower() == "playing" )
				{
					raidCount++;
				}
			}
			raidCountLabel_.text = raidCount.ToString();
			if ( result.field.Count > 0 )
			{
				raidButton_.gameObject.SetActive( true );
			}

			RequestMyFriend();
		}

		if( raidCount > 0 )
		{
			raidButtnNewMark_.SetActive( true );
		}
		else
		{
			raidButtnNewMark_.SetActive( false );
		}
	}


    /// <summary>
    /// ギフト情報リクエスト
    /// </summary>
    void RequestGiftList()
    {
        var request = new APIGiftAllReq();
		NetworkProcesser.SendProcess( "gift_all/", request , ResponsGiftAll );
    }

    /// <summary>
    /// ギフト情報レスポンス
    /// </summary>
    /// <param name="respons"></param>
    void ResponsGiftAll( WWW respons )
    {
        var result = NetworkProcesser.RecvProcess< APIGiftAllRes >( respons );
        if( result.result == 0 )
        {
            for( int index = 0; index < result.field.Count; index++ )
            {
				// Each gift id is added as a string to the gift mark data, and IsNew below then
				// decides whether the gift mark shows.
				Singleton< NewMarkManager >.Instance.GetNewInfo( NewMarkManager.Kind.GIFT ).AddData("" + result.field[ index ].id);
            }
        }

		if( Singleton< NewMarkManager >.Instance.GetNewInfo( NewMarkManager.Kind.GIFT ).IsNew() )
		{
			giftButtnNewMark_.SetActive( true );
		}
		else
		{
			giftButtnNewMark_.SetActive( false );
		}

		// The raid request is sent whether or not the gift reply succeeded.
		RequestRaidBossList();
    }

	/// <summary>
	/// イベントステージ情報リクエスト
	/// </summary>
	void RequestEventStageInfo()
	{
		var request = new APIEventStageAllReq();
		NetworkProcesser.SendProcess( "event_stage_all/", request , ResponsEventStageAll );
	}

	/// <summary>
	/// イベントステージ情報レスポンス
	/// </summary>
	/// <param name="respons"></param>
	void ResponsEventStageAll( WWW respons )
	{
		// In review mode the reply is dropped before parsing, so the event stage button stays as
		// it was.
		if( Singleton<GlobalSceneDataManager>.Instance.forReviewMode )
		{
			return;
		}
		var result = NetworkProcesser.RecvProcess< APIEventStageAllRes >( respons );
		if( result.result == 0 )
		{
			if( result.field.Count > 0 )
			{
				eventStageButton_.SetActive( true );
			}
			// Makes the grid lay out again after the button may have been shown; nothing here
			// hides the button.
			eventStageButton_.transform.parent.GetComponent<UIGrid>().repositionNow = true;
		}
	}

	/// <summary>
	/// 有効時コールバック
	/// </summary>
	void OnEnable()
	{
		// Unity calls OnEnable before Start, so on first activation this request goes out ahead of
		// the gift chain. Later activations request again while the cached list is still empty,
		// which includes after a failed or empty reply.
		if( Singleton<UserInfoManager>.Instance.GetHelperList().Count <= 0 )
		{
			RequestHelperList();
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// お知らせマーク
		if( !groupButtnNewMark_.activeSelf )
		{
			// Only switches the unit mark on; it is switched off only in Start.
			if( Singleton<NewMarkManager>.Instance.GetNewInfo( NewMarkManager.Kind.UNIT ).IsNew() )
			{
				groupButtnNewMark_.SetActive( true );
			}
		}
		
	}
	
	/// <summary>
	/// ヘルパー一覧リクエスト
	/// </summary>
	void RequestHelperList()
	{
		APIHelperReq request = new APIHelperReq();
		NetworkProcesser.SendProcess( "helper/", request, ResponsHelperList );
	}
	
	/// <summary>
	/// ヘルパー一覧レスポンス
	/// </summary>
	/// <param name="respons"></param>
	void ResponsHelperList( WWW respons )
	{
		var result = NetworkProcesser.RecvProcess< APIHelperRes >( respons );
		
		if( result.result == 0 )
		{
			// Builds helper entries from the reply and replaces the cached list; a failed reply
			// leaves the cache untouched.
			List<HelperInfo> helpers = new List<HelperInfo>();
			foreach( var res in result.field )
			{
				var helper = new HelperInfo();
				helper.helperId_ = res.player_id;
				helper.nickname_ = res.nick;
				helper.level_ = res.level;
				helper.profile_unit_id_ = res.profile_unit_id;
				helpers.Add( helper );
			}
			
			Singleton< UserInfoManager >.Instance.SetHelperList(helpers);
		}
	}
}
