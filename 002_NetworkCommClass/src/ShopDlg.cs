/*
 * Shop dialog with five tabs, each a panel object indexed by the Tab enum, and a header showing
 * heart, diamond and coin totals. Start gives each tab's scroll view a depth one above this
 * dialog's, and Update refreshes the header at most every 0.1 s. OpenTab switches tabs from code.
 * Two buttons open legal notice pages in a web viewer and are hidden in review mode.
 */
using UnityEngine;
using System;

public class ShopDlg : DialogBase{
	/// <summary>
	/// The values index both tabBt_ and tabOb_, so both arrays must follow this order; MAX_COUNT is
	/// the tab count, 5.
	/// </summary>
	public enum Tab{
		ITEM = 0,
		HEART,
		COIN,
		SEAL,
		ETC,
		MAX_COUNT,
	}

	[SerializeField]
	private UIToggle[] tabBt_;		// タブボタン
	
	[SerializeField]
	private GameObject[] tabOb_;		// タブUI
	
	// ラベル
	[SerializeField]
	private UILabel amountSealLabel_;		// ダイヤ数
	
	[SerializeField]
	private UILabel amountHeartLabel_;		// ハート数
	
	[SerializeField]
	private UILabel amountCoinLabel_;		// コイン数
	
	[SerializeField]
	private GameObject webViewerUIOrin_;		// ウェブビューワUI
	
	[SerializeField]
	private GameObject paymentLawBtOb_;		// 資金決済法に基づく情報提供ボタン
	
	[SerializeField]
	private GameObject commercialLawBtOb_;	// 特定商取引法に基づく表記ボタン
	
	
	float timer_;			// availableMessageTimer
	
	// 開始
	public override void Start(){
		base.Start();
		
		// Viewのスクロールの深度を設定する
		tabOb_[(int)Tab.ITEM].GetComponent<ItemShopPanel>().SetScrollViewDepth( depth_+1 );
		tabOb_[(int)Tab.HEART].GetComponent<HeartShopPanel>().SetScrollViewDepth( depth_+1 );
		tabOb_[(int)Tab.COIN].GetComponent<CoinPanel>().SetScrollViewDepth( depth_+1 );
		tabOb_[(int)Tab.SEAL].GetComponent<SealPanel>().SetScrollViewDepth( depth_+1 );
		tabOb_[(int)Tab.ETC].GetComponent<EtcShopPanel>().SetScrollViewDepth( depth_+1 );
		
		if( Singleton<GlobalSceneDataManager>.Instance.forReviewMode ){
			paymentLawBtOb_.SetActive( false );
			commercialLawBtOb_.SetActive( false );
		}
	}
	
	// 更新
	public void Update(){
		// Polling keeps the totals current after changes made elsewhere; SealPanel also calls
		// UpdateLabel right after a purchase.
		if( Time.time - timer_ > 0.1f ){
			UpdateLabel();
			timer_ = Time.time;
		}
	}
	
	/// ラベルのアップデート
	public void UpdateLabel()
	{
		amountHeartLabel_.text = "" + Singleton<UserInfoManager>.Instance.Heart;
		
		// Adds the current culture's group separators, so 1234567 is shown as 1,234,567 under a
		// comma culture, and 0 stays 0.
		string tmpSealString = String.Format("{0:#,###0}", Singleton<UserInfoManager>.Instance.TotalSeal );
		amountSealLabel_.text = tmpSealString;
		
		string tmpCoinString = String.Format("{0:###,###,###,###0}", Singleton<UserInfoManager>.Instance.TotalCoin );
		amountCoinLabel_.text = tmpCoinString;
	}
	
	/// 各タブを開くためにタブ押下にしたい場合使用
	public void OpenTab( Tab tab ){
		// 全タブをキャンセル
		for( int id=0; id < (int)Tab.MAX_COUNT; id++ ){
			// All tab panels are hidden first; then the chosen button is toggled and its value set
			// on.
			tabOb_[id].SetActive(false);
		}
		
		// 選択ボタン
		tabBt_[(int)tab].GetComponent<UIToggledObjects>().Toggle();
		tabBt_[(int)tab].value = true;
	}
	
	/// 資金決済法に基づく情報提供ボタン押下
	public void OnPaymentLaw(){
		OpenWebUrl( "資金決済法に基づく情報提供", "http://mb.publisher.example/rule/settlement_game.aspx" );
	}
	
	/// 特定商取引法に基づく表記ボタン押下
	public void OnCommercialLaw(){
		OpenWebUrl( "特定商取引法に基づく表記", "http://mb.publisher.example/rule/tokusyo_game_Android.aspx" );
	}
	
	/// ウェブ遷移
	void OpenWebUrl( string title, string url ){
		GameObject webViewerUI = Instantiate( webViewerUIOrin_ ) as GameObject;
		webViewerUI.GetComponent<WebViewUI>().SetTitle( title );
		webViewerUI.GetComponent<WebViewUI>().SetUrl( url );
	}
}
