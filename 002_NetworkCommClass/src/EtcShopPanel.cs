/*
 * Sells the monthly ticket. On Start it checks that purchasing is enabled, asks the server for
 * products of the ticket type, builds one ticket item in the grid, and then asks the platform
 * store for its localized price. A buy press runs an age dialog and then a store purchase. The
 * resulting order info and signature are sent to the server; on success the remaining ticket time
 * and shop labels are updated, analytics are sent, and the store purchase is completed. Each
 * network or store step shows a loading object held in neworkLoadingOb_, which its callback
 * destroys. buyProductId_ carries the pressed product through every later step, and the static
 * monthlyTicketItem_ carries its id, price and currency.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;


/// <summary>
/// その他　課金パネル
/// </summary>
public class EtcShopPanel : MonoBehaviour
{
	// ------------------------------------------------------
	// params
	// ------------------------------------------------------

	/// <summary>
	/// ネットワークローディング
	/// </summary>
	[SerializeField] GameObject networkLoadingOrigin_			= null;
	
	/// <summary>
	/// 月額チケット
	/// </summary>
	[SerializeField] GameObject monthlyItemOrigin_				= null;

    [SerializeField] UIPanel scrollView_;
    [SerializeField] UIGrid grid_;

	/// <summary>
	/// 課金ポップ月額チケット
	/// </summary>
	ShopMonthlyTicketItem		shopMonthltyItemPanel_			= null;
	
	/// <summary>
	/// 月額チケットのアイテム情報
	/// </summary>
	static ShopItemInfo.Seal	monthlyTicketItem_				= null;
	
	/// <summary>
	/// ローディング中オブジェクト
	/// </summary>
	GameObject					neworkLoadingOb_				= null;
	
	/// <summary>
	/// 購入アイテムのID
	/// </summary>
	string 						buyProductId_					= "";
	
	/// <summary>
	/// 選んだ年齢のID
	/// </summary>
	int							selectAgeId_					= 0;
	
	/// <summary>
	/// 選んだ年齢
	/// </summary>
	string						selectAge_						= "";
	
	
	
	
	// ------------------------------------------------------
	// Unity Function Override
	// ------------------------------------------------------

	/// <summary>
	/// Start
	/// </summary>
	void Start()
	{
		// If purchasing is unavailable, only an OK dialog is shown and no product request is sent,
		// so the ticket item is never built.
		if ( !Singleton<PurchaseManager>.Instance.IsEnablePurchase() )
		{
			Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "申し訳ありません。購入が出来ませんでした。しばらくしてから再度お試し下さい。", null, Dialog.Option.NONE);
			return;
		}
		RequestMonthlyTicketProductData();
	}
    /// <summary>
    /// Runs each time the panel is re-enabled, so returning to this tab scrolls the list back to
    /// its start; the null check covers a panel with no scroll view assigned.
    /// </summary>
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
	/// 月額チケットの商品情報取得
	/// </summary>
	void RequestMonthlyTicketProductData()
	{
		// ローディング表示
		neworkLoadingOb_ = Instantiate( networkLoadingOrigin_ ) as GameObject;

		// Asks only for products of the ticket type; the reply is still filtered by type below.
		APISealProductAllReq req = new APISealProductAllReq();
		req.product_type = ShopItemInfo.Seal.ProductTicketType;

		// 送信
		NetworkProcesser.SendProcess( "seal_product_all/", req, ResponsSealProductAll, false );
	}

	/// <summary>
	/// 月額チケットの商品情報取得レスポンス
	/// </summary>
	/// <param name="respons"> レスポンス </param>
	void ResponsSealProductAll( WWW respons )
	{
		// No extra response codes are passed here; any nonzero result skips the whole block, so no
		// ticket item is built and no price is requested.
		APISealProductAllRes res = NetworkProcesser.RecvProcess<APISealProductAllRes> ( respons, null ) ;
		if ( res.result == 0 )
		{
			for(int i=0; i < res.field.Count; i++ )
			{
				ShopItemInfo.Seal static_item = new ShopItemInfo.Seal();

				// 月額チケットの商品情報取得
				if( res.field[i].product_type.ToUpper() == ShopItemInfo.Seal.ProductTicketType )
				{
					// Only the first matching entry is kept. Because monthlyTicketItem_ is static,
					// a ticket read by an earlier panel instance stays in place when no entry
					// matches.
					monthlyTicketItem_ = new ShopItemInfo.Seal();
					monthlyTicketItem_.productId_ = res.field[i].product_id;
					monthlyTicketItem_.seal_ = res.field[i].seal;
					monthlyTicketItem_.extra_ = res.field[i].extra_seal;
					break;
				}
			}

			// 月額チケット生成
			if( monthlyTicketItem_ != null )
			{
				// 生成
				GameObject monthltyItem = Instantiate( monthlyItemOrigin_ ) as GameObject;
				shopMonthltyItemPanel_ = monthltyItem.GetComponent<ShopMonthlyTicketItem>();
				
				// 設定
				shopMonthltyItemPanel_.SetId( monthlyTicketItem_.productId_ );
				// The item reports the pressed product id through this event, which starts the
				// purchase chain in OnBuyButton.
				shopMonthltyItemPanel_.OnBuyButton_ += OnBuyButton;
			}

            if (shopMonthltyItemPanel_ != null)
            {
                // Reparenting keeps the world scale, so localScale is reset to 1 to show the item
                // at its prefab size inside the grid; Reposition then lays out the grid's
                // children.
                shopMonthltyItemPanel_.transform.parent = grid_.transform;
                shopMonthltyItemPanel_.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            }
            grid_.Reposition();

			// 商品情報取得
			GetProductPriceFromPlaformShop();
		}
	}
	
	/// <summary>
	/// プラットフォーム(GooglePlay/ApplePp)から商品情報取得
	/// </summary>
	void GetProductPriceFromPlaformShop()
	{
		// The store is asked about the single ticket id; ProductInfoCallback receives the price
		// list and any error.
		List<string> productIds = new List<string>();
		productIds.Add( monthlyTicketItem_.productId_ );
		
		// 上記のリクエストで商品情報が表示出来なかった商品(月額チケット)は
		Singleton<PurchaseManager>.Instance.RequestProductInfo( productIds.ToArray(), new PurchaseManager.RequestProductCallback( ProductInfoCallback ) );
	}

	/// <summary>
	/// プラットフォーム(GooglePlay/ApplePp)から商品情報取得コールバック
	/// </summary>
	/// <param name="list">アイテム情報リスト</param>
	/// <param name="error">取得できなかったアイテム名</param>
	void ProductInfoCallback( List<PurchaseItemInfo> list, string error )
	{
		// ローディング削除
		CLog.Log( "ProductInfoCallback Err : " + error, CLog.LEVEL.NORMAL );

		// Removes the loading object created in RequestMonthlyTicketProductData, which stayed up
		// through both the server request and this store query.
		if( neworkLoadingOb_ != null )
			DestroyObject( neworkLoadingOb_ );

		// 本来起これない
		if( error != string.Empty )
		{
			// Reached for any non-empty error; returning here means no price is shown and this
			// method never enables the buy button.
			CLog.Log( "ProductInfoCallback Err : " + error, CLog.LEVEL.ERROR );
			return;
		}

		if( monthlyTicketItem_ != null )
		{
			for(int i=0; i < list.Count; i++ )
			{
				if( monthlyTicketItem_.productId_ == list[i].id_ )
				{
					// Price and currency code are kept on the static item because ResponsBuySeal
					// reads them later for purchase analytics.
					monthlyTicketItem_.price_ = list[i].price_;						// 値段
					monthlyTicketItem_.currencyCode_ = list[i].currencyCode_;			// 通貨コード
					shopMonthltyItemPanel_.GetComponent<ShopMonthlyTicketItem>().SetPrice( list[i].price_ );

					// 月額チケット購入有効ならボタンのアクティブON
					if( Singleton<UserInfoManager>.Instance.RemainMonthlyTicketSec <= 0 )
					{
						// The button is enabled only when RemainMonthlyTicketSec is zero or less,
						// that is, no ticket time is left; otherwise this method leaves it
						// unchanged.
						shopMonthltyItemPanel_.GetComponent<ShopMonthlyTicketItem>().BuyButtonActive( true );
					}
					break;
				}
			}
		}
	}
	


	// ------------------------------------------------------
	// private - UI event
	// ------------------------------------------------------

	/// <summary>
	/// アイテム購入ボタンイベント
	/// </summary>
	/// <param name="id">商品ID</param>
	void OnBuyButton( String id )
	{
		// どの商品ボタンかID記録
		buyProductId_ = id;

		// 年齢制限解禁ダイアログ呼び出し
		GameObject checkAgeDlgOb = Singleton<DialogManager>.Instance.AddDialog( "CheckAgeDlg", null, null, Dialog.Option.NONE );
		// CallbackCheckAge receives the dialog's yes/no answer; the second argument is a label
		// handed to the dialog.
		checkAgeDlgOb.GetComponent<CheckAgeDlg>( ).SetCallback( CallbackCheckAge, "VIPクーポン" );
	}

	/// <summary>
	/// CheckAge Callback
	/// </summary>
	void CallbackCheckAge ( bool bYes )
	{
		// YESであれば購入処理実行
		if( bYes ){
			// buyProductId_ was set in OnBuyButton before the dialog opened, so BuySeal buys the
			// item whose button was pressed.
			BuySeal();
		}
	}
	/// <summary>
	/// 年齢選択ダイアログコールバック
	/// </summary>
	/// <param name="buttonId">選択年齢</param>
	void CheckAgeMsgBoxCallback( string buttonId )
	{
		// 選んだ年齢記憶
		if( buttonId == "16under" )
		{
			// Maps each button id to an age bracket: 0 and 1 are under 20, and 2 is 20 or over. An
			// unknown id leaves the previous selection in place.
			selectAgeId_ = 0;
			selectAge_ = "16歳未満";
		}
		else if( buttonId == "16-19" )
		{
			selectAgeId_ = 1;
			selectAge_ = "16歳-19歳";
		}
		else if( buttonId == "20up" )
		{
			selectAgeId_ = 2;
			selectAge_ = "20歳以上";
		}

		// 確認ダイアログ出して年齢選択が正当かチェック
		string message = string.Format( "{0}で間違いありませんか？", selectAge_ );
		// ComfirmAgeMsgBoxCallback continues once the user confirms the bracket named in the
		// message.
		Singleton<DialogManager>.Instance.AddDialog( "DefaultYesNo", message, ComfirmAgeMsgBoxCallback, Dialog.Option.NONE );
	}
	
	/// <summary>
	/// 年齢選択確認ダイアログコールバック
	/// </summary>
	/// <param name="buttonId">選択</param>
	void ComfirmAgeMsgBoxCallback( string buttonId )
	{
		// 確認はYES以外ないと思うが念のため
		if( buttonId == "Yes" )
		{
			// 20歳未満is保護者確認ダイヤロ呼び出し
			if( selectAgeId_ == 0 || selectAgeId_ == 1 )
				Singleton<DialogManager>.Instance.AddDialog( "DefaultYesNo", "20歳未満のお客様がダイヤを購入するには、保護者（親権者）の同意が必要です。ダイヤの購入について、保護者の同意を得ていますか？", ComfirmAgreeProtectorMsgBoxCallback, Dialog.Option.NONE );

			// 20歳以上
			else
				BuySeal();
		}
	}
	
	/// <summary>
	/// 20歳未満is保護者確認ダイヤロコールバック
	/// </summary>
	/// <param name="buttonId">選択</param>
	void ComfirmAgreeProtectorMsgBoxCallback( string buttonId )
	{
		// 確認はYES以外ないと思うが念のため
		if( buttonId == "Yes" )
			BuySeal();
	}
	
	
	/// <summary>
	/// アイテム購入
	/// </summary>
	void BuySeal()
	{
		// ローディング表示
		neworkLoadingOb_ = Instantiate( networkLoadingOrigin_ ) as GameObject;
		
		// 商品購入
		Singleton<PurchaseManager>.Instance.RequestPurchase( buyProductId_,
		                                                    new PurchaseManager.RequestPurchaseCallback( ProductPurchaseCallback ) );
	}
    
	/// <summary>
	/// 商品購入
	/// </summary>
	/// <param name="orderInfo">受注情報</param>
	/// <param name="signature">署名</param>
	/// <param name="error">エラー</param>
	void ProductPurchaseCallback( string orderInfo, string signature, string error )
	{
		// Receives the store's purchase result; orderInfo and signature form the receipt that
		// RequestBuySeal sends to the server.
		Debug.Log( "ProductPurchaseCallback" );

		// ローディング削除
		if( neworkLoadingOb_ != null )
			DestroyObject( neworkLoadingOb_ );
		
		// Any non-empty error ends the flow with a failure dialog, and the server is not
		// contacted.
		if( error != string.Empty )
		{
			CLog.Log( "ProductInfoCallback Err : " + error, CLog.LEVEL.NORMAL );
			
			
			Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "アイテムの購入に失敗したゾ", null, Dialog.Option.BLACK_MASK);
			return;
		}
		
		// 商品購入可能
		RequestBuySeal( orderInfo, signature );
	}
	
	
	/// <summary>
	/// アイテム購入
	/// </summary>
	/// <param name="orderInfo">受注情報</param>
	/// <param name="signature">署名</param>
	void RequestBuySeal( string orderInfo, string signature )
	{
		// ローディング表示
		neworkLoadingOb_ = Instantiate( networkLoadingOrigin_ ) as GameObject;
		
		// Sends the pressed product id together with the store's order info and signature;
		// ResponsBuySeal handles the server's reply.
		APIBuySealReq req = new APIBuySealReq();
		req.product_id			= buyProductId_;
		req.order_info			= orderInfo;
		req.signature			= signature;
		
		// 送信
		NetworkProcesser.SendProcess( "buy_seal/", req, ResponsBuySeal, false );		// NetworkProcesser.SendCallback sendCallback : Callback処理を定義することができる (ここでは定義してない)
	}
	
	/// <summary>
	/// アイテム購入レスポンス
	/// </summary>
	/// <param name="respons"> レスポンス </param>
	void ResponsBuySeal( WWW respons )
	{
		// ローディング削除
		if( neworkLoadingOb_ != null )
			DestroyObject( neworkLoadingOb_ );
		
		// Both receipt codes are passed to RecvProcess with the response; the branches for results
		// 2001 and 2002 below show a dialog leading back to the title.
		APIBuySealRes res = NetworkProcesser.RecvProcess<APIBuySealRes>( respons, new ResponseCode[]{ResponseCode.INVALID_RECEIPT, 
																							  ResponseCode.DUPLICATE_RECEIPT} );
		if ( res.result == 0 )
		{
			// ユーザーパラメータ
            if (res.field[0].product_type == ShopItemInfo.Seal.ProductTicketType)
            {
                // The server's remaining time replaces the local value; ProductInfoCallback
                // enables the buy button only while this is zero or less.
                Singleton<UserInfoManager>.Instance.RemainMonthlyTicketSec = res.field[0].monthly_ticket_remaining_time;
            }

			// Requires this panel's parent to carry a ShopDlg, whose labels are refreshed after
			// the purchase.
			base.transform.parent.GetComponent<ShopDlg>().UpdateLabel();

			// コインショップログ
			if( res.field[0].product_type == ShopItemInfo.Seal.ProductTicketType )
			{
				CLog.Log( "FiveRocks.TrackEvent : vip_coupon", CLog.LEVEL.NORMAL );
				FiveRocksUnity.FiveRocks.TrackEvent("purchase", "vip_coupon"); // event name
				
				// FiveRocks Purchase
				int price = int.Parse( Regex.Replace ( monthlyTicketItem_.price_, "\\D", string.Empty ) );
				CLog.Log( "FiveRocks.TrackPurchase : buyProductId_ : " + buyProductId_ + " , price : " + monthlyTicketItem_.currencyCode_ + string.Empty + monthlyTicketItem_.price_, CLog.LEVEL.NORMAL );
				FiveRocksUnity.FiveRocks.TrackPurchase( monthlyTicketItem_.productId_, monthlyTicketItem_.currencyCode_, price ); 			
				
				// MetaPs Purchase
				MetapsAnalyticsScript.TrackPurchase ( buyProductId_, price, monthlyTicketItem_.currencyCode_ );
			}
			
			// ローディング表示
			neworkLoadingOb_ = Instantiate( networkLoadingOrigin_ ) as GameObject;

			// ★ 非消費型の場合、複数回購入されると二重課金になるため購入完了処理を行わないと購入できない ★
			Singleton<PurchaseManager>.Instance.CompletePurchase( buyProductId_, new PurchaseManager.CompletePurchaseCallback( CompletePurchaseCallback ) );
			
		}else if ( res.result == 2001 )		// 無効なレシート
		{
			// The OK callback is FailPurchaseMsgBoxCallback, which returns to the title scene; any
			// other nonzero result has no branch here.
			Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "購入に失敗しました。\nタイトル画面に戻ります。", FailPurchaseMsgBoxCallback, Dialog.Option.NONE);
		}else if ( res.result == 2002 )		// 重複レシート
		{
			Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "購入に失敗しました。\nタイトル画面に戻ります。", FailPurchaseMsgBoxCallback, Dialog.Option.NONE);
		}
	}


	/// <summary>
	/// レシートエラー時、タイトルに戻る
	/// </summary>
	void FailPurchaseMsgBoxCallback( string buttonId )
	{
		// タイトルに戻る
		Singleton<GlobalSceneDataManager>.Instance.bLogout_ = true;
		// All dialogs are closed and the time scale is forced back to 1 before the title scene
		// loads, so a slowed or paused scale is not carried over.
		Singleton<DialogManager>.Instance.CloseAll( false );
		TimeScaleController.ForceSetTimeScale( 1.0f ); 
		Singleton<SceneManager>.Instance.LoadScene( Define.SceneIndex.TITLE_SCENE );
	}
	

	/// <summary>
	/// 購入完了処理
	/// </summary>
	void CompletePurchaseCallback( string error )
	{
		// Removes the loading object created in ResponsBuySeal before CompletePurchase was called.
		Debug.Log( "CompletePurchaseCallback" + error );
		
		// ローディング削除
		if( neworkLoadingOb_ != null )
			DestroyObject( neworkLoadingOb_ );
		
		// On success the buy button is switched off and a completion dialog is shown; on error
		// only a log entry is written and the button keeps its state.
		if( error == string.Empty )
		{
				// ボタンを押せないようにする
				shopMonthltyItemPanel_.GetComponent<ShopMonthlyTicketItem>().BuyButtonActive( false );

				Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "購入したゾ　", null, Dialog.Option.NONE);
		}
		else
		{
			CLog.Log( "CompletePurchaseCallback Err : " + error, CLog.LEVEL.ERROR );
		}
	}
}
