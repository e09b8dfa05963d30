/*
 * This dialog lists the player's gifts and lets them receive gifts one at a time or all at once.
 * Start sends "gift_all/", and the response makes one GiftBoxItem row per gift under the grid. It
 * also fills two id lists: every gift, and non-mail gifts only. When a row is tapped, mail opens
 * MailDlg locally, and any deletion comes back through OnDeleteMail. Other types send
 * "gift_receive/", and the response removes the row, applies the reward and clears the new mark.
 * Bulk receive sends one request per gift and sends the next only when the previous one succeeds.
 */
using UnityEngine;
using System.Collections.Generic;

public class GiftBoxPopupPanel : DialogBase
{
	[SerializeField] GameObject itemPrefab_;
	[SerializeField] UIGrid grid_;
	[SerializeField] GameObject empty_;

	[SerializeField] UIPanel ScrollViewPanel_;
	
	/// <summary>
	/// This is the id of the gift tapped last. ShowMail and RequestAcceptGift both read it, so
	/// AcceptGift sets it before calling either.
	/// </summary>
	long lastAcceptGiftId_;

	/// <summary>
	/// Holds every listed gift id. It decides whether a new mark is deleted and, after bulk
	/// receive, whether the empty label shows.
	/// </summary>
	List<long> giftIdList_;
	/// <summary>
	/// Holds only non-mail ids, in server order. Bulk receive always takes element 0.
	/// </summary>
	List<long> giftIdListForAllRecv_;
	
	void Awake()
	{
		// The lists are created in Awake so that they exist before Start's request can fill them.
		giftIdList_ = new List<long>();
		giftIdListForAllRecv_ = new List<long>();//いろんなPRESENTをひとつのリストにいれちゃう
	}
	
	// Use this for initialization
	void Start () 
	{
		// The scroll view panel draws one depth above the dialog's own panel, so the rows appear
		// over the dialog.
		ScrollViewPanel_.depth = GetComponent<UIPanel>().depth + 1;
		RequestGiftList();
        Singleton< SoundManager >.Instance.PlayEffect( SoundManager.EFFECT_INDEX.DEFAULT_POPUP );
	}

	// 一覧取得
	void RequestGiftList()
	{
		giftIdList_.Clear();
		giftIdListForAllRecv_.Clear();

		APIGiftAllReq sendData = new APIGiftAllReq();
		NetworkProcesser.SendProcess( "gift_all/", sendData, ResponsGiftAll ); // 送信
	}

	// 受信：ギフト一覧取得
	void ResponsGiftAll( WWW respons )
	{
        APIGiftAllRes res = NetworkProcesser.RecvProcess<APIGiftAllRes>( respons );
		// Only result 0 builds rows here. Other results do nothing in this method.
		if( res.result == 0 )
		{
            // A missing field list is treated the same as having no gifts.
            if (res.field == null)
            {
                CLog.Log("ResponsGiftAll res.field Null", CLog.LEVEL.WARNING);
                empty_.SetActive(true);
                return;
            }
            for( int i = 0; i < res.field.Count; i++ )
            {
                // Each row is a prefab instance under the grid, and it is wired to AcceptGift as
                // its callback.
                GameObject ob = NGUITools.AddChild( grid_.gameObject, itemPrefab_ );
                ob.GetComponent<GiftBoxItem>().SetData
                    ( res.field[i].id, res.field[i].title, res.field[i].type, res.field[i].type_id, res.field[i].count,
                    res.field[i].receive_date, res.field[i].message, AcceptGift );

                giftIdList_.Add( res.field[i].id );//プレゼント数カウントに入れてく

                // Mail is read rather than received, so it is left out of bulk receive.
                if (res.field[i].type.ToUpper() != "MAIL")
                    giftIdListForAllRecv_.Add(res.field[i].id);
            }
			// For example, a field list with 0 entries adds no children, so the empty label is
			// shown.
			if( grid_.transform.childCount > 0 )
			{
				grid_.repositionNow = true;
			}
			else 
			{
				empty_.SetActive( true );
			}
		}
	}

	// プレゼント受け取る
	void AcceptGift( long giftId, string giftType )
	{
		// The id is stored first because both branches read the field, not the argument.
		lastAcceptGiftId_ = giftId;
		
		//メール処理(リクエストを送らない)
		if( giftType.ToUpper() == "MAIL" )
			ShowMail();
		else 
			RequestAcceptGift();
	}
	
	void ShowMail()
	{
		string title = string.Empty;
		string message = string.Empty;

		// The title and message are found by matching the id. If no row matches, the mail dialog
		// opens with empty strings.
		for( int i = 0; i < grid_.transform.childCount; i++ )
		{
			GameObject itemOb = grid_.transform.GetChild(i).gameObject;
			
			if( itemOb.GetComponent<GiftBoxItem>().GiftId == lastAcceptGiftId_ )
			{
				title = itemOb.GetComponent<GiftBoxItem>().GiftTitle;
				message = itemOb.GetComponent<GiftBoxItem>().GiftMessage;
				break;
			}
		}

		// ダイアログ表示
        MailDlg dlg = Singleton<DialogManager>.Instance.AddDialog< MailDlg >( "MailDlg" );
        // The delete callback is set before SetData, so a deletion made in the mail dialog comes
        // back here.
        dlg.OnDeleteCallback_ = OnDeleteMail;
        dlg.SetData( lastAcceptGiftId_, title, message );
	}

	// メール確認画面からプレゼントを消す
	void OnDeleteMail( long giftId )
	{
		// The count is taken before the destroy and reduced by hand, because Unity destroys
		// objects only at the end of the frame and childCount would still include the row.
		int childCount = grid_.transform.childCount;
		int deleteOdr = -1;
		
		// 一覧から消す
		for( int i = 0; i < grid_.transform.childCount; i++ )
		{
			GameObject itemOb = grid_.transform.GetChild(i).gameObject;
			
			if( itemOb.GetComponent<GiftBoxItem>().GiftId == giftId )
			{
				deleteOdr = i;
				break;
			}
		}

		// If the id is not found, an error is logged and the lists are left alone.
		if( deleteOdr == -1 )
		{
			CLog.Log( "Not Found Gift Item", CLog.LEVEL.ERROR );
			return;
		}
		
		DestroyObject(grid_.transform.GetChild(deleteOdr).gameObject);
		childCount--;
		
		// ニューマークを削除
		if( giftIdList_.Contains( giftId ) )
		{
			// The new mark is removed only for ids this panel listed. Mail ids are never in the
			// bulk list, so that list is not touched.
			NewMarkManager.Instance.GetNewInfo( NewMarkManager.Kind.GIFT ).DeleteData( "" + giftId );
			giftIdList_.Remove( giftId );
		}
		
		// アイテムがなくなったら一時的に「ありません」を出しておく
		if( childCount > 0 )
		{
			grid_.repositionNow = true;
		}
		else 
		{
			empty_.SetActive( true );
		}
	}
	
	/// <summary>
	/// Sends the gift tapped last.
	/// </summary>
	void RequestAcceptGift()
	{
        APIGiftReceiveReq sendData = new APIGiftReceiveReq();
        sendData.gift_id = lastAcceptGiftId_;

        NetworkProcesser.SendProcess( "gift_receive/", sendData, ResponsGiftReceive ); // 送信
	}

	void ResponsGiftReceive( WWW respons )
	{
        // These codes are passed to RecvProcess and then handled below with their own dialogs.
        APIGiftReceiveRes res = NetworkProcesser.RecvProcess<APIGiftReceiveRes>( respons, new ResponseCode[] {
            ResponseCode.OVER_PLAYER_UNIT_COUNT,
            ResponseCode.MAX_CLEAR_TICKET,
            ResponseCode.MAX_HEART,
            ResponseCode.MAX_RAID_HEART,
            ResponseCode.MAX_SEAL,
            ResponseCode.MAX_COIN 
        } );
		if( res.result == 0 )
		{
			// The count is reduced by hand for the same reason as in OnDeleteMail, because the
			// destroy is deferred.
			int count = grid_.transform.childCount;
			int find = -1;
			
			// 一覧から消す
			for( int i = 0; i < grid_.transform.childCount; i++ )
			{
				GameObject itemOb = grid_.transform.GetChild(i).gameObject;
				
				// The row is matched on the gift_id the server returns, not on lastAcceptGiftId_.
				if( itemOb.GetComponent<GiftBoxItem>().GiftId == res.field[0].gift_id )
				{
					find = i;
					break;
				}
			}
			
			if( find == -1 )
			{
				CLog.Log( "Not Found Gift Item", CLog.LEVEL.ERROR );
				return;
			}

			DestroyObject(grid_.transform.GetChild(find).gameObject);
			count--;

    		// The reward is applied, with its dialog, before the id lists are updated.
    		ReceiveProcess(res.field[0]);
			
			// 一覧にあるギフトだったら
			if( giftIdList_.Contains( res.field[0].gift_id ) )
			{
				// ニューマークを削除
				NewMarkManager.Instance.GetNewInfo( NewMarkManager.Kind.GIFT ).DeleteData( "" + res.field[0].gift_id );
				
				giftIdList_.Remove( res.field[0].gift_id );

				// まとめて受け取りリストのギフトだったら（メール以外） 
				if( giftIdListForAllRecv_.Contains( res.field[0].gift_id ) )
					giftIdListForAllRecv_.Remove( res.field[0].gift_id );
			}

			// アイテムがなくなったら一時的に「ありません」を出しておく
			if( count > 0 )
			{
				grid_.repositionNow = true;
			}
			else 
			{
				empty_.SetActive( true );
			}
		}
        else if (res.result == (int)ResponseCode.OVER_PLAYER_UNIT_COUNT)
        {
			// The player has too many units, so the gift stays in the list.
			Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "これ以上キャラを増やせないゾ。強化するかお別れしなきゃ！");
        }
        else if( res.result == (int)ResponseCode.MAX_CLEAR_TICKET || res.result == (int)ResponseCode.MAX_HEART || res.result == (int)ResponseCode.MAX_RAID_HEART || res.result == (int)ResponseCode.MAX_SEAL || res.result == (int)ResponseCode.MAX_COIN )
        {
			// Any of the maximum-reached codes shows the same "can't hold more" dialog.
			Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "これ以上持てないゾ");
        }
	}

    /// <summary>
    /// まとめて受け取るボタン
    /// </summary>
    public void OnReceiveAllGift()
    {
		// If only mail or nothing remains, nothing is sent.
		if( giftIdListForAllRecv_.Count <= 0 )
			return;
		
		APIGiftReceiveReq sendData = new APIGiftReceiveReq();
		// Each request carries one gift, the head of the non-mail list.
		sendData.gift_id = giftIdListForAllRecv_[0];
		
		NetworkProcesser.SendProcess( "gift_receive/", sendData, ResponsReceiveAllGift ); // 送信
    }

    void ResponsReceiveAllGift(WWW respons)
    {
        APIGiftReceiveRes res = NetworkProcesser.RecvProcess<APIGiftReceiveRes>( respons, new ResponseCode[] {
            ResponseCode.OVER_PLAYER_UNIT_COUNT,
            ResponseCode.MAX_CLEAR_TICKET,
            ResponseCode.MAX_HEART,
            ResponseCode.MAX_RAID_HEART,
            ResponseCode.MAX_SEAL,
            ResponseCode.MAX_COIN 
        } );
		if( res.result == 0 )
		{
            // false suppresses the reward dialog for each gift. A single summary dialog appears
            // when the chain ends.
            ReceiveProcess(res.field[0], false);

			// The list head is used instead of the response's gift_id. Requests go out one at a
			// time, so each response belongs to the current head.
			NewMarkManager.Instance.GetNewInfo(NewMarkManager.Kind.GIFT).DeleteData("" + giftIdListForAllRecv_[0]); // ニューマーク消す

			long id = giftIdListForAllRecv_[0];
			giftIdListForAllRecv_.Remove( id );
			giftIdList_.Remove( id );

			// For example, 3 non-mail gifts send 3 requests in a row, each one after the previous
			// succeeds. An error result stops the chain, and the remaining gifts stay listed.
			if( giftIdListForAllRecv_.Count > 0 )
			{
				OnReceiveAllGift(); // もう一度送る。result受信ごとに送っちゃうから時間かかる・・・
			}
			else
			{
                // Every non-mail row is destroyed in one pass. Destruction is deferred, so
                // childCount and the indices don't change during the loop.
                for( int i = 0; i < grid_.transform.childCount; i++ )
				{
					if( grid_.transform.GetChild(i).gameObject.GetComponent<GiftBoxItem>().GiftType.ToUpper() != "MAIL" )
					{
						DestroyObject(grid_.transform.GetChild(i).gameObject);
					}
				}
                
				// giftIdList_ is empty only if no mail rows remain either.
				if( giftIdList_.Count == 0 )
					empty_.SetActive( true );

                Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "プレゼントをまとめて受け取ったゾ");
            }
        }
        else if (res.result == (int)ResponseCode.OVER_PLAYER_UNIT_COUNT)
        {
			Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "これ以上キャラを増やせないゾ。強化するかお別れしなきゃ！");
        }
        else if (res.result == (int)ResponseCode.MAX_CLEAR_TICKET || res.result == (int)ResponseCode.MAX_HEART || res.result == (int)ResponseCode.MAX_RAID_HEART || res.result == (int)ResponseCode.MAX_SEAL || res.result == (int)ResponseCode.MAX_COIN)
        {
			Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "これ以上持てないゾ");
        }
    }

    /// <summary>
    /// Only reward[0] is used. Coin, seal, heart and clear ticket are set to the server's values.
    /// Items are passed to SetItemsUser with an id and count, and units are added as new
    /// PlayerUnitData.
    /// </summary>
    void ReceiveProcess(APIGiftReceiveRes.Field gift, bool bShowRewardDlg = true )
    {
		// reward
		if( bShowRewardDlg )
		{
			// The reward dialog opens before the user's totals are updated.
			GameObject ob = Singleton<DialogManager>.Instance.AddDialog( "RecvRewardDlg", "" );
			ob.GetComponent<RecvRewardDlg>().SetRewardData( gift.reward[0] );
		}
		
		// reward
		switch( gift.reward[0].reward_type.ToUpper() )
		{
		case "COIN":
			UserInfoManager.Instance.FreeCoin = gift.reward[0].coin_free;
			break;
		case "ITEM":
			UserInfoManager.Instance.SetItemsUser( (Define.SkillItemIndex)gift.reward[0].item_id, gift.reward[0].count );
			break;
		case "UNIT":
			UserInfoManager.Instance.AddUnit( new PlayerUnitData( gift.reward[0].id, gift.reward[0].unit_id, 0, gift.reward[0].level, 0 ) );
			break;
		case "SEAL":
			UserInfoManager.Instance.Seal = gift.reward[0].android_seal;
			UserInfoManager.Instance.FreeSeal = gift.reward[0].android_seal_free;
			break;
        case "HEART":
            UserInfoManager.Instance.Heart = gift.reward[0].heart;
            break;
		case "CLEAR_TICKET":
			UserInfoManager.Instance.ClearTicket = gift.reward[0].clear_ticket;
			break;
		}
    }

	/// <summary>
	/// bAnimation is ignored: the dialog always closes without animation, and the popup sound plays
	/// again.
	/// </summary>
	public override void Close( bool bAnimation )
	{
		base.Close(false);
        Singleton<SoundManager>.Instance.PlayEffect(SoundManager.EFFECT_INDEX.DEFAULT_POPUP);
	}
}
