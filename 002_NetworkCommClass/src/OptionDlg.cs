/*
 * Options dialog with sound toggles saved to local storage, page panels switched one at a time,
 * web pages opened in a new web view, a support inquiry, device migration dialogs and Facebook
 * login. Page buttons call Clear to hide every page and then show one. Sound toggles are read from
 * the "setup" store on each enable and written back, together with the mute state, on each change.
 * Facebook login runs as a chain of callbacks: login, then the player's own info, then server
 * registration of the id and a friend list request.
 */
using UnityEngine;

/// <summary>
/// オプションダイアログ
/// </summary>
public class OptionDlg : DialogBase 
{
//--DATA---------------------------------------------------------------------------
	/// <summary>
	/// WebViewUIのオリジナル
	/// </summary>
	[SerializeField]
	private GameObject webViewerUIOrin_;

	/// <summary>
	/// ベースメニューのページパネル
	/// </summary>
	[SerializeField]
	private GameObject baseMenuPanel_;

	/// <summary>
	/// メインメニューのパネル
	/// </summary>
	[SerializeField]
	private GameObject mainMenuPanel_;

	/// <summary>
	/// サポートFAQのページパネル
	/// </summary>
	[SerializeField]
	private GameObject supportAndFaqPanel_;

	/// <summary>
	/// プロモーションコードのページパネル
	/// </summary>
	[SerializeField]
	private GameObject promotionCodePanel_;

	/// <summary>
	/// 通貨報告のページパネル
	/// </summary>
	[SerializeField]
	private GameObject currecyReportPanel_;

	/// <summary>
	/// 利用規約を見るパネル
	/// </summary>
	[SerializeField]
	private GameObject TermPanel_;
	
	/// <summary>
	/// サポートIDの作成を0móぱねる
	/// </summary>
	[SerializeField]
	private GameObject supportIdCreatePanel_;

	/// <summary>
	/// fbログインボタン
	/// </summary>
	[SerializeField]
	private GameObject facebookLoginBt_;
	
	/// <summary>
	/// fbログアウトボタン
	/// </summary>
	[SerializeField]
	private GameObject facebookLogoutBt_;

	/// <summary>
	/// BGMトグル
	/// </summary>
	[SerializeField]
	private UIToggle bgmToggle_;

	/// <summary>
	/// SEトグル
	/// </summary>
	[SerializeField]
	private UIToggle seToggle_;
    
//--UNITY METHOD-------------------------------------------------------------

	void Start()
	{

	}

	/// <summary>
	/// Runs each time the dialog is shown, so the toggles and login buttons reflect the current
	/// state.
	/// </summary>
	void OnEnable(){
		
		LoadSoundSetup ();

		//レビューモードではログイン関連を
		if(Singleton<GlobalSceneDataManager>.Instance.forReviewMode){
			mainMenuPanel_.SetActive ( false );
		}

		//FBログイン状態でボタンが変わる
		if(Singleton<FacebookManager>.Instance.IsLogin()) {
			// Login state decides which of the two buttons is shown; exactly one is active.
			facebookLoginBt_.SetActive(false);
			facebookLogoutBt_.SetActive(true);
		} else {
			facebookLoginBt_.SetActive(true);
			facebookLogoutBt_.SetActive(false);
		}
	}

	/// <summary>
	/// 音量のロード
	/// </summary>
	private void LoadSoundSetup()
	{
		DataSaveManager dataSave = new DataSaveManager( "setup" );
		dataSave.Load();

		int bgm = 0;
		int se = 0;
		// Missing keys read as 0, so both toggles show off until a value of 1 has been saved.
		dataSave.GetData<int>( "bgm", out bgm, 0 );
		dataSave.GetData<int>( "se", out se, 0 );

		if(bgm == 1) {
			bgmToggle_.value = true;
		} else {
			bgmToggle_.value = false;
		}

		if(se == 1) {
			seToggle_.value = true;
		} else {
			seToggle_.value = false;
		}
	}

	/// <summary>
	/// 音量のセーブ
	/// </summary>
	private void Save()
	{
		DataSaveManager dataSave = new DataSaveManager( "setup" );
		dataSave.Load();

		// Each toggle is stored as 1 for on and 0 for off, the values LoadSoundSetup checks.
		if( bgmToggle_.value ) {
			dataSave.AddData<int>( "bgm", 1 );
		}
		else {
			dataSave.AddData<int>( "bgm", 0 );
		}

		if( seToggle_.value ) {
			dataSave.AddData<int>( "se", 1 );
		}
		else {
			dataSave.AddData<int>( "se", 0 );
		}

		dataSave.Save();
	}

	/// <summary>
	/// BGMチェック
	/// </summary>
	public void BgmCheck()
	{
		// The mute state and the saved value change together, so the next enable shows what is
		// actually playing.
		if(bgmToggle_.value) {
			Singleton<SoundManager>.Instance.BgmMute(false);
		} else {
			Singleton<SoundManager>.Instance.BgmMute(true);
		}
		Save();
	}
    
	/// <summary>
	/// SEチェック
	/// </summary>
	public void SeCheck()
	{
		if( seToggle_.value ) {
			Singleton<SoundManager>.Instance.EffectMute( false );
		}
		else {
			Singleton<SoundManager>.Instance.EffectMute( true );
		}
		Save();
	}

	/// <summary>
	/// Hides every page panel, the base menu included. Each page button calls this first, so only
	/// the chosen page is left active; the main menu panel is not touched.
	/// </summary>
	private void Clear()
	{
		baseMenuPanel_.SetActive(false);
		promotionCodePanel_.SetActive(false);
		currecyReportPanel_.SetActive(false);
		TermPanel_.SetActive(false);
		supportIdCreatePanel_.SetActive(false);
		supportAndFaqPanel_.SetActive(false);
	}


//--BUTTON METHOD-----------------------------------------------------------

    /// <summary>
    /// 戻るボタン
    /// </summary>
	public void OnBack()
	{
		Clear();
		baseMenuPanel_.SetActive(true);
	}

	/// <summary>
	/// サポート・FAQボタン
	/// </summary>
	public void OnSupportFaq()
	{
		Clear();
		supportAndFaqPanel_.SetActive(true);
	}

	/// <summary>
	/// 利用規約ボタン
	/// </summary>
	public void OnTerms()
	{
		Clear();
		TermPanel_.SetActive(true);
	}

	/// <summary>
	/// 購入情報ボタン
	/// </summary>
	public void OnBuyInfo()
	{
		Clear();
		currecyReportPanel_.SetActive(true);
	}

	/// <summary>
	/// プロモーションボタン
	/// </summary>
	public void OnSerialCode()
	{
		Clear();
		promotionCodePanel_.SetActive(true);
	}
    
    /// <summary>
    /// お知らせの確認
    /// </summary>
	public void OnNotice()
	{
		OpenWebUrl( "お知らせ", "http://sp.game.example/app/notice/" );
	}
    
    /// <summary>
    /// よくある質問ボタン
    /// </summary>
    public void OnHelp()
    {
		OpenWebUrl( "FAQ", "http://sp.game.example/app/faq/" );
	}

    /// <summary>
    /// 公式サイトボタン
    /// </summary>
	public void OnSite()
	{
		OpenWebUrl( "公式サイト", "http://sp.game.example/app/" );
	}
    
    /// <summary>
    /// 利用規約ボタン
    /// </summary>
	public void OnTermsView()
	{
		OpenWebUrl( "利用規約", "http://sp.game.example/rule/mobile_agreement.aspx" );
	}
    
    /// <summary>
    /// 資金の決済方法
    /// </summary>
	public void OnPaymentLaw()
	{
		OpenWebUrl( "資金決済法に基づく情報提供", "http://mb.game.example/rule/settlement_app.aspx" );
	}
    
    /// <summary>
    /// プライバシーポリシー
    /// </summary>
	public void OnPrivacyPolicy()
	{
		OpenWebUrl( "プライバシーポリシー", "http://mb.game.example/rule/privacypolicy.aspx" );
	}

    /// <summary>
    /// 特定商取引法に基づく表記
    /// </summary>
	public void OnCommercialLaw()
	{
		OpenWebUrl( "特定商取引法に基づく表記", "http://mb.game.example/rule/tokusyo_app_Android.aspx" );
	}

    /// <summary>
    /// 問い合わせ
    /// </summary>
    public void OnInquiry()
    {
        // Asks the server for a support id; the reply opens the inquiry form.
        APISupportIdReq req = new APISupportIdReq();

        NetworkProcesser.SendProcess( "support_id/", req, ResponsSupprotInfo, true );
    }

	/// <summary>
	/// 通貨のレポート
	/// </summary>
	public void OnCurrenyReport()
	{
		Clear();
		currecyReportPanel_.SetActive(true);
	}
	
	/// <summary>
	/// 機種変更
	/// </summary>
	public void OnMigration()
	{
		Clear();
		supportIdCreatePanel_.SetActive(true);
	}

	/// <summary>
	/// 機種変更時にID入力
	/// </summary>
	public void OnMigrationInput()
	{
		Singleton<DialogManager>.Instance.AddDialog("MigrationInputDlg",null, null, Dialog.Option.BLACK_MASK );
	}

	/// <summary>
	/// 機種変更時にID取得
	/// </summary>
	public void OnMigrationGet()
	{
		Singleton<DialogManager>.Instance.AddDialog("MigrationGetDlg",null, null, Dialog.Option.BLACK_MASK );
	}
	

	/// <summary>
	/// 通貨数の設定
	/// </summary>
	public void SetCurrenyReport(int seal, int freeSeal, int coin, int freeCoin)
	{
		// Passes the four counts to the CurrencyReport component on the report page, which must
		// carry one.
		currecyReportPanel_.GetComponent<CurrencyReport>().SetCurrency( seal, freeSeal, coin, freeCoin );
	}

	/// <summary>
	/// FBログイン
	/// </summary>
	public void OnFacebookLogin()
	{
		// The two handlers form a chain: a successful login requests the player's own info, and
		// that callback registers the id.
		Singleton<FacebookManager>.Instance.CallbackClear();
		Singleton<FacebookManager>.Instance.loginCallback_      += FacebookLoginCallback;
		Singleton<FacebookManager>.Instance.requestMyInfoCallback_ += FacebookMyInfoCallback;
		Singleton<FacebookManager>.Instance.Login();
	}


	/// <summary>
	/// FBログアウトする
	/// </summary>
	public void OnFacebookLogout()
	{
		Singleton<FacebookManager>.Instance.Logout();
		facebookLogoutBt_.SetActive(false);
		facebookLoginBt_.SetActive(true);

		Singleton<DialogManager>.Instance.AddDialog( "DefaultOk", "ログアウトしたゾ", null );

	}
	

	private void OpenWebUrl( string title, string url )
	{
		// Each call makes a new copy of the template; this dialog keeps no reference to it.
		GameObject webUi = (GameObject)Instantiate( webViewerUIOrin_ );
		webUi.GetComponent<WebViewUI>().SetTitle( title );
		webUi.GetComponent<WebViewUI>().SetUrl( url );
	}

	/// <summary>
	/// Facebookのログイン処理
	/// </summary>
	private void FacebookLoginCallback( bool bSuc )
	{
		CLog.Log( "Facebook Login : " + bSuc, CLog.LEVEL.NORMAL );
		// On failure the login button comes back so the player can try again.
		if( bSuc ) {
			facebookLoginBt_.SetActive(false);
			facebookLogoutBt_.SetActive(true);
			Singleton<FacebookManager>.Instance.RequestMyInfo();
		}
		else {
			//いろいろ後処理
			facebookLoginBt_.SetActive(true);
			facebookLogoutBt_.SetActive(false);
		}
	}

	/// <summary>
	/// Facebookから自分の情報をもらってきた
	/// </summary>
	/// <param name='info'>Info.</param>
	private void FacebookMyInfoCallback( FacebookManager.FacebookUserInfo info )
	{
		// Registration uses the id held by the manager rather than info. It is skipped when not
		// logged in, and a failure is only logged.
		RegistFacebookId();
		Singleton<UserInfoManager>.Instance.FacebookId = info.id_;
		//友達情報ゲット
		Singleton<FacebookManager>.Instance.RequestFriendInfo();
	}

	/// <summary>
	/// FacebokIDを登録する
	/// </summary>
	private void RegistFacebookId()
	{
		if( !Singleton<FacebookManager>.Instance.IsLogin() ) {
			return;
		}
		
		APIPlayerFacebookRegistReq req = new APIPlayerFacebookRegistReq();
		req.facebook_id = Singleton<FacebookManager>.Instance.GetMyFacebookInfo().id_;
		
		NetworkProcesser.SendProcess( "player_facebook_id_regist/", req, ResponseRegistFacebookId, false );
	}

	/// <summary>
	/// FaceBookID情報登録のレスポンス
	/// </summary>
	/// <param name='respons'>Respons.</param>
	private void ResponseRegistFacebookId( WWW respons )
	{
		// Any non-zero result is logged as a warning and otherwise ignored; the player sees
		// nothing.
		APIPlayerFacebookRegistRes res = NetworkProcesser.RecvProcess<APIPlayerFacebookRegistRes>( respons, null, false, true );
		if( res.result != 0 ) {
			CLog.Log( "ResponseRegistFacebookId Fail", CLog.LEVEL.WARNING );
		}
	}

	/// <summary>
	/// サポートレスポンス情報
	/// </summary>
	/// <param name='respons'>Respons.</param>
	private void ResponsSupprotInfo( WWW respons)
	{
		APISupportIdRes res = NetworkProcesser.RecvProcess<APISupportIdRes>( respons, null , true , true);
		
		if( res.result == 0 ){
			
			// A dash goes after each group of four, at positions 4, 9 and 14, which count the
			// dashes already added. AAAABBBBCCCCDDDD becomes AAAA-BBBB-CCCC-DDDD. The id needs at
			// least 12 characters, or Insert throws.
			string str = res.field[0].support_id;

			for ( int i=0;i<3;i++){
				str = str.Insert(4*(i+1)+i,"-");
			}

			// The dashed id becomes the id query value of the inquiry form address.
			string url = "http://sp.game.example/app/support/inquiry_form.aspx?id=" + str;

			OpenWebUrl( "問合せ窓口", url );
		}

	}

}
