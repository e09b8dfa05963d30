/*
 * Drives the title screen from startup until a tap may leave it. Start applies the saved sound
 * settings and asks the server for its destination. The reply sets the game and resource server
 * URLs and either shows terms and starts Facebook, logs in directly in review mode, or blocks the
 * version with an update prompt. Login sends player_login; its reply either opens new-user
 * registration or fills UserInfoManager and requests hearts. The heart reply marks login complete
 * and enables the screen tap. The Facebook callbacks run alongside and register the Facebook id
 * with the server only if server login has already finished.
 */
using UnityEngine;
using System.Collections.Generic;
using FiveRocksUnity;

public class TitleSceneMainPanel : MonoBehaviour
{
	[SerializeField] private UILabel stepLabel_;

	[SerializeField] private GameObject screenButton_;
	[SerializeField] private GameObject fbLoginButton_;
	[SerializeField] private GameObject inquiryButton_;
	[SerializeField] private GameObject noticeButton_;
	[SerializeField] private GameObject networkLoadingOb_;
	[SerializeField] private GameObject titleAnimation_;
	[SerializeField] private GameObject webViewerUIOrin_;
	/// <summary>
	/// Static, so it outlives scene reloads: a later visit to the title skips server login unless
	/// GlobalSceneDataManager.bLogout_ was set.
	/// </summary>
	private static bool bLoginComplete_ = false;
	private GameObject inputNicknameDlg_ = null;

	// fermsファイル
	private DataSaveManager fermsDataSave_;

	// バージョン
	private static string version_ = string.Empty;
	public UILabel versionLabel_;

	void Awake()
	{
		//チュートリアル1ステップ目
		int step = PlayerPrefs.GetInt("frlog_play_step");
		// "frlog_play_step" records tutorial analytics progress. Step 0 sends Tutorial_1 once and
		// moves to 1; ResponsePlayerRegist later moves 1 to 2.
		if(step == 0)
		{
			CLog.Log("FiveRocksUnity.FiveRocks : Tutorial_1", CLog.LEVEL.NORMAL);
			FiveRocks.TrackEvent("Tutorial", "Tutorial_1");
			PlayerPrefs.SetInt("frlog_play_step", 1);
		}

		//バージョン
		if (version_ == string.Empty)
		{
			// version_ is static and set only while empty. It is sent with the destination request
			// and shown as "Ver." plus the value.
			version_ = "1.0.2";
		}
		versionLabel_.text = "Ver." + version_;
	}

	// Use this for initialization
	void Start ()
	{
		if(Singleton<GlobalSceneDataManager>.Instance.bLogout_)
		{
			bLoginComplete_ = false;
			Singleton<GlobalSceneDataManager>.Instance.bLogout_ = false;
		}
		Singleton<TutorialManager>.Instance.Stop();
		
		//systemデータ作成
		DataSaveManager system = new DataSaveManager("setup");
		// A missing "setup" file is created with bgm and se both 1; a stored 0 mutes the matching
		// channel.
		if(system.CheckDataFileExists() == false)
		{
			system.AddData("bgm", 1);
			system.AddData("se", 1);
			system.Save();
		}
		system.Load();
		int bgm;
		system.GetData("bgm", out bgm, 1);
		int se;
		system.GetData("se", out se, 1);
		if(bgm == 0)
		{
			Singleton<SoundManager>.Instance.BgmMute(true);
		}
		if(se == 0)
		{
			Singleton<SoundManager>.Instance.EffectMute(true);
		}

		Singleton<SoundManager>.Instance.PlayBGM(SoundManager.BGM_INDEX.TITLE);
		Singleton<SoundManager>.Instance.SetBGMVolume(0.7f);

		RequestDestination();
	}
	
	void Update()
	{
		// Androidの戻るキー押下
		if (Input.GetKeyUp(KeyCode.Escape) && NetworkProcesser.GetSendInfoCount() == 0)
		{
			// The back key opens the quit confirmation only while no network send is pending and
			// no yes/no dialog is open, so repeated presses add no second dialog.
			if (Singleton<DialogManager>.Instance.GetDialog("DefaultYesNo") == null)
			{
				Singleton<DialogManager>.Instance.AddDialog("DefaultYesNo", "本当に終了する?", GameExitMsgCallback, Dialog.Option.NONE);
			}
		}
	}

	void GameExitMsgCallback (string buttonId)
	{
		if (buttonId == "Yes")
		{
			Application.Quit();
		}
	}

	private void RequestDestination()
	{
		APIDestinationReq req = new APIDestinationReq();
		req.version = version_;
		NetworkProcesser.SendProcess("destination/", req, ResponseDestination, true);
	}
	
	private void ResponseDestination(WWW response)
	{
		APIDestinationRes res = NetworkProcesser.RecvProcess<APIDestinationRes>(response);
		if(res.result == 0)
		{
			NetworkSetting.Data.appUrl_ = res.field[0].game_server;
			NetworkSetting.Data.resUrl_ = res.field[0].resource_server;
			// Any other destination value, or a nonzero result, leads to no further step here.
			switch (res.field[0].destination.ToUpper())
			{
			case "REAL":
				TermsAndFBInit();
				break;
			case "STAGING":
				// Review mode skips the terms dialog and Facebook setup, and does not show the
				// Facebook, inquiry or notice buttons.
				Singleton<GlobalSceneDataManager>.Instance.forReviewMode = true;
				Login ();
				break;
			case "CLOSE":
				Singleton<GlobalSceneDataManager>.Instance.bCloseVersion = true;
				Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "最新バージョンで\nプレイしてください。 \n\nストアへ移動します。", NeedUpdateMsgBoxCallback);
				break;
			}
		}
	}

	/// <summary>
	/// Deleting the "ferms" file before quitting makes the terms dialog reappear on the next
	/// launch, because TermsAndFBInit treats the file's presence as acceptance.
	/// </summary>
	void NeedUpdateMsgBoxCallback(string buttonId)
	{
		if (buttonId == "Ok")
		{
			Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.titlegame");
			//ストアヘジャンプ
			//アプリケーションを落としてFermsを消す処理
			fermsDataSave_ = new DataSaveManager("ferms");
			if (fermsDataSave_.CheckDataFileExists() == true)
			{
				//「再度使用条件と同意が必要」という動作にしたので外しここで消す。
				fermsDataSave_.DeleteDataFile();
			}
			Application.Quit();
		}
	}

	private void TermsAndFBInit()
	{
		if (Singleton<GlobalSceneDataManager>.Instance.forReviewMode == false)
		{
			//表示
			fbLoginButton_.SetActive(true);
			inquiryButton_.SetActive(true);
			noticeButton_.SetActive(true);
		}
		
		//ファイルチェック
		fermsDataSave_ = new DataSaveManager("ferms");
		// With no "ferms" file, ConfirmTermsMsgboxCallback decides: "YES" saves the file and
		// starts Facebook, "NO" quits, and "SHOWTERMS" does nothing here.
		if (fermsDataSave_.CheckDataFileExists() == false)
		{
			//ファイルが存在しない
			Singleton<DialogManager>.Instance.AddDialog("ConfirmTermsDlg", null, ConfirmTermsMsgboxCallback);
		}
		else
		{
			FacebookInit();
		}
	}

	private void FacebookInit()
	{
		// Callbacks are cleared before this panel's four handlers are attached, and Init's result
		// then continues in FacebookInitCallback.
		Singleton<FacebookManager>.Instance.CallbackClear();
		Singleton<FacebookManager>.Instance.initCallback_ += FacebookInitCallback;
		Singleton<FacebookManager>.Instance.loginCallback_ += FacebookLoginCallback;
		Singleton<FacebookManager>.Instance.requestMyInfoCallback_ += FacebookMyInfoCallback;
		Singleton<FacebookManager>.Instance.requestFriendInfoCallback_ += FacebookFriendInfoCallback;

		Singleton<FacebookManager>.Instance.Init();
	}

	void ConfirmTermsMsgboxCallback(string buttonId)
	{
		switch (buttonId.ToUpper())
		{
		case "YES":
			//ファイル作成
			fermsDataSave_.Save();
			FacebookInit ();
			break;
		case "NO":
			Application.Quit();
			break;
		case "SHOWTERMS":
			break;
		}
	}

	void FacebookInitCallback()
	{
		CLog.Log("Facebook Init Callback", CLog.LEVEL.NORMAL);

		//ログインボタン表示
		if (Singleton<FacebookManager>.Instance.IsLogin() == false)
		{
			if(Singleton<GlobalSceneDataManager>.Instance.forReviewMode == false)
			{
				fbLoginButton_.SetActive(true);
			}
		}
		else
		{
			//既にログイン中ならばコールバックを呼ぶ
			FacebookLoginCallback(true);
		}

		// Server login runs whether or not Facebook is logged in; an existing Facebook session
		// goes straight to FacebookLoginCallback first.
		Login();
	}
	
	void FacebookLoginCallback(bool bSuc)
	{
		CLog.Log("Facebook Login : " + bSuc, CLog.LEVEL.NORMAL);

		if (bSuc == true)
		{
			Singleton<FacebookManager>.Instance.RequestMyInfo();
		}
		// Hides the loading indicator shown by OnFacebookLogin, whether or not the login
		// succeeded.
		networkLoadingOb_.SetActive(false);
	}
	
	void FacebookMyInfoCallback(FacebookManager.FacebookUserInfo info)
	{
		//IDを保持
		//サーバーがログイン済みならば紐付けを先に
		if(bLoginComplete_)
		{
			// If server login is already complete, the id is registered now; RegistFacebookId
			// reads it from FacebookManager rather than from info.
			RegistFacebookId();
		}
		Singleton<UserInfoManager>.Instance.FacebookId = info.id_;
		
		Singleton<FacebookManager>.Instance.RequestFriendInfo();
	}
	
	void FacebookFriendInfoCallback(List<FacebookManager.FacebookUserInfo> infoList)
	{
		CLog.Log("FacebookFriendInfoCallback", CLog.LEVEL.NORMAL);

		fbLoginButton_.SetActive(false);
	}
	
	void Login()
	{
		// When login finished on an earlier visit, only the tap and sound are enabled.
		if(bLoginComplete_)
		{
			EnableSceneChange();
		}
		else
		{
			Singleton<UserInfoManager>.Instance.DeviceUniqueIdentifier = SystemInfo.deviceUniqueIdentifier;
			
			// リクエスト作成
			APIPlayerLoginReq req = new APIPlayerLoginReq();
			NetworkProcesser.SendProcess("player_login/", req, ResponsePlayerLogin);
		}
	}

	private void RegistFacebookId()
	{
		if(Singleton<FacebookManager>.Instance.IsLogin())
		{
			APIPlayerFacebookRegistReq req = new APIPlayerFacebookRegistReq();
			req.facebook_id = Singleton<FacebookManager>.Instance.GetMyFacebookInfo().id_;
			NetworkProcesser.SendProcess("player_facebook_id_regist/", req, ResponseRegistFacebookId, false);
		}
	}

	private void OnInputNickName(string buttonId)
	{
		if (buttonId == "Ok" && inputNicknameDlg_ != null)
		{
			string nickname = inputNicknameDlg_.GetComponent<InputNicknameDlg>().GetInputNickname();
			// Nicknames must be 2 to 10 characters, with no single or double quote, ASCII space or
			// full-width space. "ab" passes; "a" and "a b" are rejected.
			if(nickname.Length < 2 || nickname.Length > 10)
			{
				Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "名前は２～１０字で入れられるゾ");
				return;
			}
			else if(nickname.IndexOf("'") != -1 || nickname.IndexOf("\"") != -1 || nickname.IndexOf(" ") != -1 || nickname.IndexOf("　") != -1)
			{
				Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "使用出来ない文字が含まれてるゾ");
				return;
			}

			APIPlayerRegistReq req = new APIPlayerRegistReq();
			req.nickname = nickname;
			NetworkProcesser.SendProcess("player_regist/", req, ResponsePlayerRegist);
		}
	}
	
	void ResponsePlayerLogin(WWW respons)
	{
		// NOT_REGIST_PLAYER is passed as an allowed code so this method can branch on it and open
		// the new-user dialog.
		APIPlayerLoginRes res = NetworkProcesser.RecvProcess<APIPlayerLoginRes>(respons, new ResponseCode[] { ResponseCode.NOT_REGIST_PLAYER });
		
		if(res.result == (int)ResponseCode.NOT_REGIST_PLAYER)
		{
			Singleton<DialogManager>.Instance.AddDialog("IsNewUserDlg", string.Empty, OnIsNewUserFunc);
		}
		else if(res.result == 0)
		{
			Singleton<UserInfoManager>.Instance.AccessToken = res.field[0].token;
			Singleton<UserInfoManager>.Instance.PlayerId = res.field[0].player_id;
			Singleton<UserInfoManager>.Instance.Level = res.field[0].level;
			Singleton<UserInfoManager>.Instance.Nickname = res.field[0].nick;
			Singleton<UserInfoManager>.Instance.PublicCode = res.field[0].public_id;
			Singleton<UserInfoManager>.Instance.Exp = res.field[0].exp;
			Singleton<UserInfoManager>.Instance.Coin = res.field[0].coin;
			Singleton<UserInfoManager>.Instance.FreeCoin = res.field[0].coin_free;
			Singleton<UserInfoManager>.Instance.Seal = res.field[0].android_seal;
			Singleton<UserInfoManager>.Instance.FreeSeal = res.field[0].android_seal_free;
			Singleton<UserInfoManager>.Instance.BoosterSec = res.field[0].booster_remaining_time;
			// The booster's remaining seconds are stamped with the local time of receipt.
			Singleton<UserInfoManager>.Instance.boosterTimeStamp_ = System.DateTime.Now;
			Singleton<UserInfoManager>.Instance.CurrentStage = res.field[0].stage_id;
			Singleton<UserInfoManager>.Instance.ProfileUnitId = res.field[0].profile_unit_id;
			Singleton<UserInfoManager>.Instance.RemainMonthlyTicketSec = res.field[0].monthly_ticket_remaining_time;
			Singleton<UserInfoManager>.Instance.ClearTicket = res.field[0].clear_ticket;
			Singleton<UserInfoManager>.Instance.TutorialStep = res.field[0].tutorial_step;
			
			FiveRocks.SetUserLevel(Singleton<UserInfoManager>.Instance.Level);
			
			// Login completes in two steps: this heart request, then ResponsePlayerHeart sets
			// bLoginComplete_ and enables the tap.
			RequestHeartInfo();
		}
	}

	private void ResponseRegistFacebookId(WWW response)
	{
		APIPlayerFacebookRegistRes res = NetworkProcesser.RecvProcess<APIPlayerFacebookRegistRes>(response);
		if(res.result != 0)
		{
			CLog.Log("ResponseRegistFacebookId Fail", CLog.LEVEL.WARNING);
		}
	}
	
	private void RequestHeartInfo()
	{
		APIPlayerHeartReq req = new APIPlayerHeartReq();
		NetworkProcesser.SendProcess("player_heart/", req, ResponsePlayerHeart);
	}
	
	private void ResponsePlayerHeart(WWW response)
	{
		APIPlayerHeartRes res = NetworkProcesser.RecvProcess<APIPlayerHeartRes>(response);
		if(res.result == 0)
		{
			Singleton<UserInfoManager>.Instance.Heart = res.field[0].heart;
			Singleton<UserInfoManager>.Instance.LeftHeartChargeSec = res.field[0].next_recovery_sec;
			Singleton<UserInfoManager>.Instance.RaidHeart = res.field[0].raid_heart;
			Singleton<UserInfoManager>.Instance.LeftRaidHeartChargeSec = res.field[0].raid_next_recovery_sec;
			
			bLoginComplete_ = true;
			EnableSceneChange();
		}
	}

	void ResponsePlayerRegist(WWW response)
	{
		APIPlayerRegistRes res = NetworkProcesser.RecvProcess<APIPlayerRegistRes>(response, new ResponseCode[] { ResponseCode.REGIST_INVALID_NICKNAME });

		if(res.result == 0)
		{
			//チュートリアル2ステップ目
			int step = PlayerPrefs.GetInt("frlog_play_step");
			if(step == 1)
			{
				CLog.Log("FiveRocksUnity.FiveRocks : Tutorial_2", CLog.LEVEL.NORMAL);
				FiveRocks.TrackEvent("Tutorial", "Tutorial_2");
				PlayerPrefs.SetInt("frlog_play_step", 2);
			}

			// After registration, new marks are wiped, all dialogs are closed and Login is called
			// again for the newly registered player.
			Singleton<NewMarkManager>.Instance.DeleteAllNewMarkData();
		
			//ダイアログ開いているのを全部閉じる
			Singleton<DialogManager>.Instance.CloseAll(true);
			
			//再度ログイン
			Login();
		}
		else if(res.result == (int)ResponseCode.REGIST_INVALID_NICKNAME)
		{
			//名前が使用できない文字列の場合
			Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "使用出来ない文字が含まれてるゾ");
		}
	}

	//リトライ関数
	private void RetryInputNickName()
	{
		// Resubmits the open nickname dialog's text as if Ok had been pressed.
		OnInputNickName("Ok");
	}

	void OnIsNewUserFunc(string buttonId)
	{
		if (buttonId == "New")
		{
			// The returned dialog is kept so OnInputNickName can read the typed nickname.
			inputNicknameDlg_ = Singleton<DialogManager>.Instance.AddDialog("InputNicknameDlg", string.Empty, OnInputNickName);
		}
		else if (buttonId == "Continue")
		{
			Singleton<DialogManager>.Instance.AddDialog("MigrationInputDlg", null);
		}
	}

	/// <summary>
	/// Ends both login paths: enables the screen button's collider so a tap is accepted, and plays
	/// the title call effect.
	/// </summary>
	void EnableSceneChange()
	{
		// 画面クリック有効化
		screenButton_.GetComponent<BoxCollider>().enabled = true;
		
		//まる来たSEを流す
		Singleton<SoundManager>.Instance.PlayEffect(SoundManager.EFFECT_INDEX.TITLE_CALL, false);
	}

	public void OnFacebookLogin()
	{
		networkLoadingOb_.SetActive(true);
		Singleton<FacebookManager>.Instance.Login();
	}

	public void OnNotice()
	{
		// Each press instantiates a new web viewer from the prefab.
		GameObject wv = Instantiate(webViewerUIOrin_) as GameObject;
		wv.GetComponent<WebViewUI>().SetTitle("お知らせ");
		wv.GetComponent<WebViewUI>().SetUrl("http://support.example/game/notice/");
	}

	public void OnInquiry()
	{
		APISupportIdReq req = new APISupportIdReq();
		NetworkProcesser.SendProcess("support_id/", req, ResponsSupprotInfo);
	}

	private void ResponsSupprotInfo(WWW respons)
	{
		APISupportIdRes res = NetworkProcesser.RecvProcess<APISupportIdRes>(respons);

		if (res.result == 0)
		{
			string supportId = "";
			supportId = res.field[0].support_id;
			for (int i = 0; i < 3; ++i )
			{
				// Inserts a dash after every four characters, at positions 4, 9 and 14 as the
				// string grows: "AAAABBBBCCCCDDDD" becomes "AAAA-BBBB-CCCC-DDDD". The id needs at
				// least 12 characters, or Insert throws.
				supportId = supportId.Insert(4 * (i + 1) + i, "-");
			}
			
			string url = "http://support.example/game/support/inquiry_form.aspx?id=" + supportId;

			GameObject wv = Instantiate(webViewerUIOrin_) as GameObject;
			wv.GetComponent<WebViewUI>().SetTitle("問合せ窓口");
			wv.GetComponent<WebViewUI>().SetUrl(url);
		}
	}

}
