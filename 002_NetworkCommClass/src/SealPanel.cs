/*
 * Runs the diamond shop tab. On Start it checks that purchasing is enabled, fetches the diamond
 * product list from the server, and builds one scroll item per product plus an ad item. It then
 * asks the platform store for prices, which enable each buy button. A purchase runs as a chain of
 * callbacks: buy button, age check, store purchase, server receipt check with order info and
 * signature, balance update and analytics, and finally completion reported to the store.
 * buyProductId_ carries the chosen product through the whole chain. neworkLoadingOb_ holds the
 * loading overlay that a step creates and a following callback destroys.
 */
using UnityEngine;
using System.Collections.Generic;
using FiveRocksUnity;

public class SealPanel : MonoBehaviour{
	[SerializeField]
	GameObject networkLoadingOrigin_;	// 通信中画面
	
	[SerializeField]
	GameObject sealItemOrigin_;	// アイテム用UI
	
	[SerializeField]
	GameObject adItemOrigin_;	// 広告用UI

	[SerializeField]
	private UIPanel scrollView_;	// スクロールバー
	
	[SerializeField]
	private UIGrid grid_;	// グリッド
	
	// 従量課金スクロールUI
	List<ShopSealItem> shopSealItemPanelList_;
	// 広告視聴UI
	ShopSealItemAd shopAdItemPanel_;
	// ダイヤ商品リスト
	static List<ShopItemInfo.Seal> itemList_;
	// 通信中画面
	GameObject neworkLoadingOb_;
	// 現在購入の決済中のProductID
	string buyProductId_;
	
	float timer_;			// availableMessageTimer

	// 年齢Id
	private int selectAgeId_;
	
	// 年齢文字列
	private string selectAge_;
	
	// 開始
	void Start(){
		shopSealItemPanelList_ = new List<ShopSealItem>();
		
		// If purchasing is disabled, only a dialog is shown, so no product request is made and the
		// lists stay empty.
		if( !Singleton<PurchaseManager>.Instance.IsEnablePurchase() ){
			Singleton<DialogManager>.Instance.AddDialog( "DefaultOk", "申し訳ありません。購入が出来ませんでした。しばらくしてから再度お試し下さい。");
			return;
		}
		
		RequestSealProductData();
	}
	
	// 有効
	void OnEnable(){
		if(scrollView_)
			scrollView_.GetComponent<UIScrollView>().ResetPosition();
	}
	
	// 深度設定
	public void SetScrollViewDepth( int depth ){
		scrollView_.depth = depth;
	}
	
	// ダイヤの商品取得リクエスト
	void RequestSealProductData(){
		// The overlay created here stays up through the server request and is destroyed in
		// ProductInfoCallback, after the store replies.
		neworkLoadingOb_ = Instantiate( networkLoadingOrigin_ ) as GameObject;
		
		APISealProductAllReq reqData = new APISealProductAllReq();
		reqData.product_type = ShopItemInfo.Seal.ProductSealType;
		
		NetworkProcesser.SendProcess("seal_product_all/", reqData, ResponsSealProductAll, false );
	}
	
	// ダイヤの商品取得レスポンス
	void ResponsSealProductAll( WWW respons ){
		APISealProductAllRes resData = NetworkProcesser.RecvProcess<APISealProductAllRes>(respons);
		
		if(resData.result == 0){
			// 取得したリストをSealからShopItemInfo.Sealに変換
			List<ShopItemInfo.Seal> tmpItemList = new List<ShopItemInfo.Seal>();
			for( int id=0; id < resData.field.Count; id++ ){
				ShopItemInfo.Seal si = new ShopItemInfo.Seal();
				// The server's type string is upper-cased before it is compared with
				// ProductSealType; entries of any other type are dropped.
				if( resData.field[id].product_type.ToUpper() == ShopItemInfo.Seal.ProductSealType ){
					si.productId_ = resData.field[id].product_id;
					si.seal_ = resData.field[id].seal;
					si.extra_ = resData.field[id].extra_seal;
					tmpItemList.Add(si);
				}
			}
			
			// itemList_ is static, so the new list replaces the one that every SealPanel sees, and
			// it outlives this panel.
			itemList_ = tmpItemList;
			
			// 広告視聴のスクロールUIを生成
			GameObject adItemObj = Instantiate( adItemOrigin_ ) as GameObject;
			shopAdItemPanel_ = adItemObj.GetComponent<ShopSealItemAd>();
			
			// ダイヤ購入のスクロールUIを生成
			for( int id=0; id < itemList_.Count; id++ ){
				GameObject itemOb = (GameObject)Instantiate( sealItemOrigin_ );
				ShopSealItem ssi = itemOb.GetComponent<ShopSealItem>();
				ssi.SetData( itemList_[id].productId_, itemList_[id].seal_, itemList_[id].extra_, itemList_[id].price_ );
				ssi.OnBuyButton_ += OnBuyButton;
				shopSealItemPanelList_.Add(ssi);
			}
			
			// 広告視聴のスクロールUIをグリッドの載せる
			if( shopAdItemPanel_ != null ){
				shopAdItemPanel_.transform.parent = grid_.transform;
				// Setting transform.parent keeps world scale, so the local scale is reset to 1 to
				// make each item take the grid's scale.
				shopAdItemPanel_.transform.localScale = new Vector3(1,1,1);
			}
			
			// ダイヤ購入のスクロールUIをグリッドに載せる
			for( int id=0; id < shopSealItemPanelList_.Count; id++ ){
				shopSealItemPanelList_[id].transform.parent = grid_.transform;
				shopSealItemPanelList_[id].transform.localScale = new Vector3(1,1,1);
			}
			
			// Reposition runs after all children are attached, so the layout includes every item.
			grid_.Reposition();
			
			GetProductPriceFromPlaformShop();
		}
	}
	
	// プラットフォームのショップに商品情報をリクエスト
	void GetProductPriceFromPlaformShop(){
	
		// リクエスト情報として商品Idだけの配列を作成 
		List<string> productIdList = new List<string>();
        for (var index = 0; index < itemList_.Count; index++){
        	Debug.Log("itemList_ : " + itemList_[index].productId_);
			productIdList.Add(itemList_[index].productId_);
        }
		
		// 商品情報をリクエスト
		Singleton<PurchaseManager>.Instance.RequestProductInfo(productIdList.ToArray(), ProductInfoCallback);
	}
	
	// 商品情報をリクエストのコールバック
	void ProductInfoCallback(List<PurchaseItemInfo> list, string error){
 		CLog.Log("ProductInfoCallback Err : " + error, CLog.LEVEL.NORMAL );
 		
		if (neworkLoadingOb_ != null)
			Destroy(neworkLoadingOb_);
		
		// On error the buy buttons are left as they were; the overlay has already been removed
		// above.
		if(error != string.Empty){
			CLog.Log("ProductInfoCallback Err : " + error, CLog.LEVEL.ERROR );
			return;
		}
		
		// プラットフォームのショップからダイヤの商品情報が戻って来た後の、値段の設定
		for( int s_id=0; s_id < itemList_.Count; s_id++ ){	// サーバー側
			for( int g_id=0; g_id < list.Count; g_id++ ){		// ストア側
				if( itemList_[s_id].productId_ == list[g_id].id_ ){
					itemList_[s_id].price_ = list[g_id].price_;
					itemList_[s_id].currencyCode_ = list[g_id].currencyCode_;
					shopSealItemPanelList_[s_id].GetComponent<ShopSealItem>().SetPrice( list[g_id].price_ );
					shopSealItemPanelList_[s_id].GetComponent<ShopSealItem>().BuyButtonActive(true);
					break;
				}
			}
		}
	}

	/// 購入ボタン押下時の処理
	/// product_id	: プロダクトID
	void OnBuyButton( string id ){

		// Kept in a field because the age dialog, store and server callbacks that follow do not
		// carry the product ID.
		buyProductId_ = id;
		GameObject obj = Singleton<DialogManager>.Instance.AddDialog( "CheckAgeDlg" );
		obj.GetComponent<CheckAgeDlg>().SetCallback( CallbackCheckAge, "ダイヤ" );
	}

	/// CheckAgeDlgコールバック
	/// bYes	: yesボタン押下フラグ
	void CallbackCheckAge (bool bYes)
	{
		if (bYes)
		{
			BuySeal();
		}
	}
	
	// ダイヤ購入を開始する
	void BuySeal(){
		// Each step of the purchase chain makes a new overlay, which the next callback destroys.
		neworkLoadingOb_ = Instantiate( networkLoadingOrigin_ ) as GameObject;
		// プラットフォームのショップに購入確認
		Singleton<PurchaseManager>.Instance.RequestPurchase(buyProductId_, ProductPurchaseCallback );
	}
	
	// ダイヤの購入の確認に対するコールバック
	void ProductPurchaseCallback( string orderInfo, string signature, string error ){
		Debug.Log("ProductPurchaseCallback");
		
		if (neworkLoadingOb_ != null)
			Destroy(neworkLoadingOb_);

		// On a store error the chain ends here with a failure dialog, and nothing is sent to the
		// server.
		if(error != string.Empty){
			CLog.Log("ProductInfoCallback Err : " + error, CLog.LEVEL.NORMAL );
			Singleton<DialogManager>.Instance.AddDialog( "DefaultOk", "アイテムの購入に失敗したゾ");
			return;
		}

		RequestBuySeal( orderInfo, signature );
	}
	
	// ダイヤの決済リクエスト
	void RequestBuySeal( string orderInfo, string signature ){
		neworkLoadingOb_ = Instantiate( networkLoadingOrigin_ ) as GameObject;
		
		APIBuySealReq reqData = new APIBuySealReq();
		reqData.product_id = buyProductId_;
		reqData.order_info = orderInfo;
		reqData.signature =signature;
		NetworkProcesser.SendProcess("buy_seal/", reqData, ResponsBuySeal, false );
	}
	
	// ダイヤの購入レスポンス
	void ResponsBuySeal( WWW respons ){
		if (neworkLoadingOb_ != null)
			Destroy(neworkLoadingOb_);
		
		// Both receipt codes are listed so that this method handles them itself below; each leads
		// to the same dialog and a return to the title screen.
		APIBuySealRes resData = NetworkProcesser.RecvProcess<APIBuySealRes>( respons,
		new ResponseCode[]{
			ResponseCode.INVALID_RECEIPT		//	不正なレシート
			,ResponseCode.DUPLICATE_RECEIPT	// 不正なレシート
		});
		
		if(resData.result == 0){
			// Diamond products set the paid and free diamond balances from the response; ticket
			// products set the remaining monthly ticket time.
			if( resData.field[0].product_type == ShopItemInfo.Seal.ProductSealType ){
				Singleton<UserInfoManager>.Instance.Seal = resData.field[0].android_seal;
				Singleton<UserInfoManager>.Instance.FreeSeal = resData.field[0].android_seal_free;
			}
			else if( resData.field[0].product_type == ShopItemInfo.Seal.ProductTicketType ){
				Singleton<UserInfoManager>.Instance.RemainMonthlyTicketSec = resData.field[0].monthly_ticket_remaining_time;
			}
			
			// 購入したらショップのラベルを更新する
			transform.parent.GetComponent<ShopDlg>().UpdateLabel();
			
			if( resData.field[0].product_type == ShopItemInfo.Seal.ProductSealType ){
				/* FiveRocks Track */
				int tmpSealNum = 0;
				string tmpPrice = string.Empty;
				string tmpCurrency = string.Empty;
				// Looks up the bought product's diamond count, price string and currency code
				// saved by ProductInfoCallback; if none matches, the defaults 0 and empty stay.
				for( int sealId=0; sealId < itemList_.Count; sealId++ ){
					if( itemList_[sealId].productId_ == buyProductId_ ){
						tmpSealNum = itemList_[sealId].seal_;
						tmpPrice =itemList_[sealId].price_;
						tmpCurrency = itemList_[sealId].currencyCode_;
						break;
					}
				}
				
				CLog.Log("FiveRocks.TrackEvent : dia_" + tmpSealNum, CLog.LEVEL.NORMAL );
				FiveRocks.TrackEvent("purchase", "dia_" + tmpSealNum);

				// 価格から数値以外を文字列空白
				System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"\D");
				// Strips every non-digit character, so a price of ¥1,200 becomes 1200 before
				// parsing.
				string result = regex.Replace(tmpPrice, string.Empty);
				int tmpPriceNum = int.Parse(result);
				CLog.Log("FiveRocks.TrackPurchase : buyProductId_ : " + buyProductId_ + " , price : " + tmpCurrency + tmpPriceNum, CLog.LEVEL.NORMAL );
				FiveRocks.TrackPurchase( buyProductId_, tmpCurrency, tmpPriceNum );
				
				/* Metaps Analyticsへのトラック */
				MetapsAnalyticsScript.TrackPurchase( buyProductId_, tmpPriceNum, tmpCurrency );
			}
			
			// ダイレクト決済は決済リクエストが終了したらGooglePlayに完了を報告する
			neworkLoadingOb_ = Instantiate( networkLoadingOrigin_ ) as GameObject;
			// Completion is reported to the store only after the server accepted the receipt;
			// CompletePurchaseCallback removes this overlay.
			Singleton<PurchaseManager>.Instance.CompletePurchase( buyProductId_, CompletePurchaseCallback );
		}else if( resData.result == (int)ResponseCode.INVALID_RECEIPT ){	// 不正なレシートの場合の処理
			Singleton<DialogManager>.Instance.AddDialog( "DefaultOk", "購入に失敗しました。\nタイトル画面に戻ります。", FailPurchaseMsgBoxCallback );
		}else if( resData.result == (int)ResponseCode.DUPLICATE_RECEIPT ){	// 不正なレシートの場合の処理
			Singleton<DialogManager>.Instance.AddDialog( "DefaultOk", "購入に失敗しました。\nタイトル画面に戻ります。", FailPurchaseMsgBoxCallback );
		}
	}
	
	// 購入失敗時のメッセージボックスのコールバック
	void FailPurchaseMsgBoxCallback( string buttonId ){
		// openidログアウト用フラグを立てる。
		Singleton<GlobalSceneDataManager>.Instance.bLogout_ = true;
		// Runs from the failure dialog's button, after the logout flag is set; dialogs close and
		// the time scale returns to 1 before the title scene loads.
		Singleton<DialogManager>.Instance.CloseAll();
		TimeScaleController.ForceSetTimeScale( 1.0f );
		Singleton<SceneManager>.Instance.LoadScene( Define.SceneIndex.TITLE_SCENE );
	}
	
	// ダイヤの決済完了の確認に対するコールバック
	void CompletePurchaseCallback( string error ){
		Debug.Log("CompletePurchaseCallback" + error );
		if (neworkLoadingOb_ != null)
			Destroy(neworkLoadingOb_);
		
		// Androidのマーケットアプリ上で購入が完了しました的なものが成功なので Callbackでエラー以外のは成功です
		if( error == string.Empty ){
			Singleton<DialogManager>.Instance.AddDialog( "DefaultOk", "購入したゾ　" );
		}else{
			// On error only a log entry is written; no dialog is shown.
			CLog.Log("CompletePurchaseCallback Err : " + error, CLog.LEVEL.ERROR );
		}
	}
}
