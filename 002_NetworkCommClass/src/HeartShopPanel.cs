/*
 * Lets the user spend gems (seal) on heart packs. On Start it either asks the server for the heart
 * price list or reuses the static itemList_ when an earlier instance has already filled it;
 * ShowItem then fills the panels from that list by index. A buy press records the item id and
 * checks TotalSeal against that item's seal cost. It then opens either a purchase confirmation or
 * an offer to jump to the gem tab. A confirmed purchase goes to the server, whose reply overwrites
 * the user's gems and hearts and triggers analytics events.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// ハート　課金パネル
/// </summary>
public class HeartShopPanel : MonoBehaviour
{
	// ------------------------------------------------------
	// params
	// ------------------------------------------------------

	/// <summary>
	/// ハートを購入するアイテムパネル
	/// </summary>
	[SerializeField] ShopHeartItem[]	shopHeartItemPanel_	= null;

    [SerializeField] UIPanel scrollView_;

	/// <summary>
	/// ハート価格情報リスト
	/// </summary>
	static List<ShopItemInfo.Heart>		itemList_ 		= null;
	
	/// <summary>
	/// 購入アイテムのID
	/// </summary>
	int									buyItemId_		= 0;
	
	
	
	
	// ------------------------------------------------------
	// Unity Function Override
	// ------------------------------------------------------

	/// <summary>
	/// Start
	/// </summary>
	void Start()
	{
		// itemList_ is static, so a request is sent only while it is still null; later instances
		// show the cached list without contacting the server.
		if( itemList_ == null )
		{
			// ハート価格情報取得
			RequestHeartPriceData();
		}
		else
		{
			// 表示
			ShowItem();
		}

		
	}
    void OnEnable()
    {
        if(scrollView_)
            scrollView_.GetComponent<UIScrollView>().ResetPosition();
    }
	
	
	// ------------------------------------------------------
	// public function
	// ------------------------------------------------------
    public void SetScrollViewDepth(int depth)
    {
        scrollView_.depth = depth;
    }
	
	
	
	
	// ------------------------------------------------------
	// private - network function
	// ------------------------------------------------------

	/// <summary>
	/// ハート価格情報取得
	/// </summary>
	void RequestHeartPriceData()
	{
		// リクエスト
		APIHeartPriceAllReq req = new APIHeartPriceAllReq();
		
		// 送信
		NetworkProcesser.SendProcess( "heart_price_all/", req, ResponsHeartPriceAll, true );
	}
	
	/// <summary>
	/// ハート価格情報取得レスポンス
	/// </summary>
	/// <param name="respons"> レスポンス </param>
	void ResponsHeartPriceAll( WWW respons )
	{
		// Any nonzero result leaves itemList_ unchanged and no items are shown.
		APIHeartPriceAllRes res = NetworkProcesser.RecvProcess<APIHeartPriceAllRes> ( respons, null ) ;
		if ( res.result == 0 )
		{
			// ハート価格情報リスト作成
			List<ShopItemInfo.Heart> item_list = new List<ShopItemInfo.Heart>();
			for(int i=0; i < res.field.Count; i++ )
			{
				ShopItemInfo.Heart item = new ShopItemInfo.Heart();
				item.id_	 = res.field[i].id;
				item.heart_	 = res.field[i].heart;
				item.extra_	 = res.field[i].extra_heart;
				item.seal_	 = res.field[i].seal;
				item_list.Add( item );
			}
			// The list is assigned only after it is fully built, so itemList_ is either null or
			// complete.
			itemList_ = item_list;
			
			// ハート価格情報表示
			ShowItem();
		}
	}
	
	/// <summary>
	/// アイテムを表示
	/// </summary>
	void ShowItem()
	{
		// Panel i shows list entry i, so the list needs at least as many entries as there are
		// panels; extra list entries are not shown.
		for(int i=0; i < shopHeartItemPanel_.Length; i++ )
		{
			shopHeartItemPanel_[i].SetData(	itemList_[i].id_,
			                         itemList_[i].heart_,
			                         itemList_[i].extra_,
			                         itemList_[i].seal_);
			// Each panel reports its item id through this event; ShowItem runs once per Start, so
			// the handler is added once per instance.
			shopHeartItemPanel_[i].OnBuyButton_ += OnBuyButton;
		}
	}




	// ------------------------------------------------------
	// private - UI event
	// ------------------------------------------------------

	/// <summary>
	/// アイテム購入ボタンイベント
	/// </summary>
	/// <param name="id">アイテムID</param>
	void OnBuyButton( int id )
	{
		buyItemId_ = id;
		
		// If no entry matches the id, itemIndex stays 0 and the first item's price is checked. The
		// check uses <=, so a balance exactly equal to the price allows the purchase.
		int itemIndex = 0;
		for(int i=0; i < itemList_.Count; i++ )
		{
			if( itemList_[i].id_ == buyItemId_ )
			{
				itemIndex = i;
				break;
			}
		}
		
		//十分なジェムを持っているかチェック
		if(  itemList_[itemIndex].seal_ <= Singleton<UserInfoManager>.Instance.TotalSeal )
			Singleton<DialogManager>.Instance.AddDialog("DefaultYesNo", "購入する？", BuyItemAnswer, Dialog.Option.NONE);
		else
			Singleton<DialogManager>.Instance.AddDialog("DefaultYesNo", "ダイヤショップに移動する？", MoveShopAnswer, Dialog.Option.NONE);
	}
	
	/// <summary>
	/// アイテム購入ダイアログコールバック
	/// </summary>
	/// <param name="buttonId">選択</param>
	void BuyItemAnswer(string buttonId)
	{
		if(buttonId == "Yes")
			RequestBuyHeart();
	}
	
	/// <summary>
	/// ショップに移動ダイアログコールバック
	/// </summary>
	/// <param name="buttonId">選択</param>
	void MoveShopAnswer(string buttonId)
	{
		if(buttonId == "Yes")
		{
			// Reuses an open shop dialog if there is one, otherwise opens a new one, then switches
			// it to the gem tab.
			ShopDlg shopDlg = Singleton<DialogManager>.Instance.GetDialog<ShopDlg>("ShopDlg");
			if( shopDlg == null ) 
				shopDlg = Singleton<DialogManager>.Instance.AddDialog<ShopDlg>("ShopDlg", null, null, Dialog.Option.BLACK_MASK);
			
			shopDlg.OpenTab( ShopDlg.Tab.SEAL );
		}
	}
	
	
	/// <summary>
	/// ハート購入リクエスト
	/// </summary>
	void RequestBuyHeart()
	{
		// Buys the item recorded in buyItemId_ by OnBuyButton, as the plain HEART type.
		APIBuyHeartReq req = new APIBuyHeartReq();
		req.heart_type = "HEART";
		req.heart_id = buyItemId_;
		
		NetworkProcesser.SendProcess( "buy_heart/", req, ResponsBuyHeart , true);
	}
	
	/// <summary>
	/// ハート購入レスポンス
	/// </summary>
	void ResponsBuyHeart( WWW respons )
	{
		APIBuyHeartRes res = NetworkProcesser.RecvProcess<APIBuyHeartRes> ( respons, null ) ;
		if ( res.result == 0 )
		{
			// ジェムの減算＆ハートの加算
			Singleton<UserInfoManager>.Instance.Seal		= res.field[0].android_seal;
			// Server values replace the local gem, free gem and heart counts outright rather than
			// being adjusted here.
			Singleton<UserInfoManager>.Instance.FreeSeal	= res.field[0].android_seal_free;
            Singleton<UserInfoManager>.Instance.Heart = res.field[0].heart;
            Singleton<UserInfoManager>.Instance.RaidHeart = res.field[0].raid_heart;
            // Requires a ShopDlg on the parent so its labels show the new counts.
            base.transform.parent.GetComponent<ShopDlg>().UpdateLabel();


			if( res.field[0].heart_type == "HEART" )
			{
				// heal is the heart amount of the bought item, found by id in itemList_, and stays
				// 0 if no entry matches. With heal 5 the event label is "stamina5".
				int heal = 0;
				for(int i=0; i < itemList_.Count; i++ )
				{
					if( itemList_[i].id_ == res.field[0].heart_id )
					{
						heal = itemList_[i].heart_;
						break;
					}
				}
				
				// コインショップログ
				CLog.Log( "FiveRocksUnity.FiveRocks : buy_stamina" + heal, CLog.LEVEL.NORMAL );
				FiveRocksUnity.FiveRocks.TrackEvent("buy_stamina", "stamina"  + heal); // event name
				
				// スタミナ全消費後の復帰
				if( Singleton<GlobalSceneDataManager>.Instance.bUseAllHeartToday_ )
				{
					// A second event is sent only when bUseAllHeartToday_ is set, using the same
					// amount, for example "fuse_buy5".
					CLog.Log( "FiveRocksUnity.FiveRocks : buy_stamina" + heal, CLog.LEVEL.NORMAL );
					FiveRocksUnity.FiveRocks.TrackEvent("buy_stamina", "fuse_buy"  + heal); // event name
				}
				
			}else if( res.field[0].heart_type == "RAID_HEART" ){
			}
		}
	}
}
