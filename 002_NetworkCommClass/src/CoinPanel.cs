/*
 * Shows a list of coin packs that are bought with diamonds, and runs the purchase. The price list
 * is fetched from the server once into a static list that every instance shares; later instances
 * skip the request and fill their panels from the cached list. A buy button press stores the pack
 * id and compares the pack's diamond price with the player's total. It then opens either a
 * purchase confirmation or a prompt to go to the diamond tab. A confirmed purchase posts the
 * stored id, and on success the returned balances are copied into the user info and the parent
 * shop dialog is refreshed.
 */
using UnityEngine;
using System.Collections.Generic;

public class CoinPanel : MonoBehaviour {
//--DATA----------------------------------------------------------------------

	/// <summary>
	/// コインアイテムパネル
	/// </summary>
	[SerializeField]
	private	ShopCoinItem[]	shopCoinItemPanel_;
	/// <summary>
	/// スクロールビュー
	/// </summary>
	[SerializeField]
	private UIPanel scrollView_;

	/// <summary>
	/// コイン情報
	/// </summary>
	static List<ShopItemInfo.Coin> itemList_;

	/// <summary>
	/// 購入アイテム
	/// </summary>
	private	int	buyItemId_;
//--UNITY METHOD----------------------------------------------------------

	void Start()
	{
		//コインリストが作成されていない時
		if(itemList_ == null)
		{
			RequestCoinPriceData();
		}
		else
		{
			ShowItem();
		}
	}


	void OnEnable()
	{
		// Puts the list back at its start each time the panel is shown.
		if(scrollView_) {
			scrollView_.GetComponent<UIScrollView>().ResetPosition();
		}
	}
//--METHOD-----------------------------------------------------------------

	/// <summary>
	/// スクロールビューのデプスを変更
	/// </summary>
	/// <param name='depth'>Depth.</param>
	public void SetScrollViewDepth(int depth)
	{
		scrollView_.depth = depth;
	}

	/// <summary>
	/// コイン中事情報要塞信
	/// </summary>
	private void RequestCoinPriceData()
	{
		APICoinPriceAllReq req = new APICoinPriceAllReq();
		NetworkProcesser.SendProcess( "coin_price_all/", req , ResponsCoinPriceAll , true );
	}


	/// <summary>
	/// コイン価格リストのレスポンス
	/// </summary>
	/// <param name='respons'>Respons.</param>
	private void ResponsCoinPriceAll(WWW respons)
	{
		APICoinPriceAllRes res = NetworkProcesser.RecvProcess<APICoinPriceAllRes>( respons, null , true , true );

		// On a non-zero result nothing is stored, so itemList_ stays null and the next Start asks
		// the server again.
		if(res.result == 0)
		{
			List<ShopItemInfo.Coin> li = new List<ShopItemInfo.Coin>();
			for(int i = 0; i < res.field.Count; ++i)
			{
				ShopItemInfo.Coin ci = new ShopItemInfo.Coin();
				ci.id_     = res.field[i].id;
		        ci.coin_   = res.field[i].coin;
		        ci.extra_  = res.field[i].extra_coin;
		        ci.seal_   = res.field[i].seal;

				li.Add( ci );
			}
			
			//生成したリストを格納
			itemList_ = li;
			
			//表示処理
			ShowItem();
		}
	}

	/// <summary>
	/// アイテム情報を表示する。
	/// </summary>
	private void ShowItem()
	{
		// Panel i takes list entry i, so the list needs at least as many entries as there are
		// panels.
		for(int i = 0; i < shopCoinItemPanel_.Length; ++i)
		{
			shopCoinItemPanel_[i].SetData(itemList_[i].id_, itemList_[i].coin_, itemList_[i].extra_, itemList_[i].seal_);
			shopCoinItemPanel_[i].OnBuyButton_ += OnBuyButton;
		}
	}

	/// <summary>
	/// 購入ボタン
	/// </summary>
	private void OnBuyButton(int id)
	{
		//購入するアイテムID設定
		buyItemId_ = id;
		
		
		// If no entry matches the id, dest stays 0 and the first pack's price is used for the
		// check.
		int dest = 0;
		//ダイヤが足りない時
		for(int i=0;i< itemList_.Count;i++){
			if(itemList_[i].id_ == buyItemId_){
				dest = i;
				break;
			}
		}
		
		// Only a price above the total leads to the shop prompt. For example, a price of 50
		// against a total of 30 goes to the shop, while 30 against 30 asks to buy.
		switch(itemList_[dest].seal_>Singleton<UserInfoManager>.Instance.TotalSeal){
		case false:
			Singleton<DialogManager>.Instance.AddDialog("DefaultYesNo", "購入する？", BuyItemAnswer);
			break;
		case true:
			Singleton<DialogManager>.Instance.AddDialog("DefaultYesNo", "ダイヤショップに移動する？", MoveShopAnswer);
			break;
		}
	}
	
	/// <summary>
	/// アイテムの購入処理
	/// </summary>
	private void BuyItemAnswer(string buttonId)
	{
		if(buttonId == "Yes")
		{
			RequestBuyCoin();
		}
	}
	
	/// <summary>
	/// ダイヤショップに移動する処理
	/// </summary>
	private void MoveShopAnswer( string buttonId )
	{
		if ( buttonId == "Yes" )
		{
			//	ダイヤ購入
			ShopDlg shopDlg = Singleton<DialogManager>.Instance.GetDialog<ShopDlg>( "ShopDlg" );
			
			if ( shopDlg == null ){
				shopDlg = Singleton<DialogManager>.Instance.AddDialog<ShopDlg>( "ShopDlg", null, null, Dialog.Option.BLACK_MASK );	
				
			}
			//	チェンジ画面
			shopDlg.OpenTab( ShopDlg.Tab.SEAL );
			
		}
		
	}
	
	/// <summary>
	/// 通貨の購入要求(セールのみ)
	/// </summary>
	private void RequestBuyCoin()
	{
		APIBuyCoinReq req = new APIBuyCoinReq();
		req.coin_id = buyItemId_;
		NetworkProcesser.SendProcess( "buy_coin/", req, ResponsBuyCoin, true );
	}
	
	/// <summary>
	/// コイン購入のレスポンス
	/// </summary>
	/// <param name='respons'>Respons.</param>
	private void ResponsBuyCoin(WWW respons)
	{
		APIBuyCoinRes res = NetworkProcesser.RecvProcess<APIBuyCoinRes>( respons, null , true , true);
		
		if(res.result == 0)
		{
			//コイン
			Singleton<UserInfoManager>.Instance.Seal = res.field[0].android_seal;
			Singleton<UserInfoManager>.Instance.FreeSeal = res.field[0].android_seal_free;
			Singleton<UserInfoManager>.Instance.Coin = res.field[0].coin;
			Singleton<UserInfoManager>.Instance.FreeCoin = res.field[0].coin_free;
			
			//ｺｲﾝ数の更新
			transform.parent.GetComponent<ShopDlg>().UpdateLabel();

			// n is the coin amount of the pack the server reports as bought. A 500-coin pack logs
			// event coin_500, and an id not in the list logs coin_0.
			int n = 0;
			for(int i=0; i<itemList_.Count; ++i)
			{
				if(itemList_[i].id_ == res.field[0].coin_id)
				{
					n = itemList_[i].coin_;
					break;
				}
			}
			CLog.Log( "FiveRocks.TrackEvent : coin_" + n, CLog.LEVEL.NORMAL );
			FiveRocksUnity.FiveRocks.TrackEvent( "coin", "coin_" + n, 0 );
			
		}
		
	}
}
