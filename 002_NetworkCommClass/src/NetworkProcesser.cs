/*
 * Sends API requests and checks their responses in one shared static flow. SendProcess records
 * each outgoing request in sendInfoList_, keyed by the type name minus its last three characters,
 * so that a Req and its matching Res share one key. RecvProcess decodes the response and decides
 * what to do with it: return it, retry silently after a connection error, show a retry,
 * maintenance or back-to-title dialog, or replace it with a FAILURE response. RetryFunction
 * resends an entry from the stored info. That is why the entry must stay in sendInfoList_ until a
 * success or a final outcome removes it.
 */
using UnityEngine;
using System.Collections.Generic;

/*
 * Network通信抽象クラス
 * 
 * 通信はAPIのプレイヤー毎が基本になる。
 * 
 * 通信の送信、戻りは全て成功するという前提で組んでいる。
 * 
 * コード作成の指針は
 * - それぞれのAPIでの差分(エラー処理や戻り処理、結果メッセージ)を
 * - 複数回実装しなくて済むようになるべくまとめる
 */
public class NetworkProcesser
{
	/// <summary>
	/// Holds requests that were sent but not yet settled, with at most one entry per key, for
	/// example "APIPlayerLogin".
	/// </summary>
	private static Dictionary<string, SendInfo> sendInfoList_ = new Dictionary<string, SendInfo>();
	/// <summary>
	/// Key of the entry RetryFunction resends; it must be set before RetryFunction is called.
	/// </summary>
	private static string retryKey_ = string.Empty;
	
	const int RETRY_COUNT_FOR_CONNECTION_ERROR = 3;
	/// <summary>
	/// A single counter shared by all API types, not kept per request.
	/// </summary>
	private static int retryCountForConnectionError_ = 0;

	/// <summary>
	/// Private and only ever set to true, in RecvProcess; once set, SendProcess drops every command
	/// except "support_id/".
	/// </summary>
	private static bool bMaintenace_ = false;

	/// <summary>
	/// 送信情報の数を取得
	/// </summary>
	/// <returns>The send info count.</returns>
	public static int GetSendInfoCount()
	{
		// Counts requests still pending; failed requests left for a retry stay counted.
		return sendInfoList_.Count;
	}


	/// <summary>
	/// 通信送信 狼さんには内緒だゾ 
	/// 簡単に言うと通信出来るようにする。
	/// </summary>
	/// <param name="apiCommand">API command.</param>
	/// <param name="param">Parameter.</param>
	/// <param name="ResponsCallback">Respons callback.</param>
	/// <param name="bShowLoading">If set to <c>true</c> b show loading.</param>
	public static void SendProcess(string apiCommand, object param, System.Action<WWW> ResponsCallback, bool bShowLoading = true)
	{
		//エラーが起きないように準備をするゾ
		//ネットがダメじゃったら通信切るだけ、それだけの話や
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			//ネット死んどるよ
			Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "ネットの状態が不安定だゾ\n通信環境の良い所で試してみれば？");
			// Returns before anything is recorded, so no retry entry exists and the callback never
			// runs.
			return;
		}
		//メンテナンス中だったら何も送らないという風な処理を入れれば通る
		if (bMaintenace_ && apiCommand != "support_id/") { return; }
		//終了日を迎えていたらサーバーには行かない
		if (Singleton<GlobalSceneDataManager>.Instance.bCloseVersion) { return; }
		
		// param must not be null, because GetType is called on it. For example,
		// "APIPlayerLoginReq" minus three characters gives "APIPlayerLogin", which is also what
		// RecvProcess gets from "APIPlayerLoginRes".
		string tParamType = param.GetType().ToString();
		tParamType = tParamType.Substring(0, tParamType.Length - 3);
		// If a request with the same key is still waiting, its info is replaced by the new one,
		// and the new one is sent.
		sendInfoList_.Remove(tParamType);
		// This is always true right after the Remove, so the new info is always stored.
		if(!sendInfoList_.ContainsKey(tParamType))
		{
			SendInfo tInfo = new SendInfo();
			tInfo.apiCommand_ = apiCommand;
			tInfo.param_ = param;
			tInfo.responsCallback_ = ResponsCallback;
			tInfo.bShowLoading_ = bShowLoading;
			
			sendInfoList_.Add(tParamType, tInfo);
		}

		//ここからは実際に通信を送る処理だゾ
		CommConnection con = CommRequest.Create(apiCommand, param);
		// The callback is attached to this connection only; RetryFunction attaches the stored copy
		// to each resend.
		con.OnResponse_ += ResponsCallback;

		con.Send(bShowLoading);
	}

	/// <summary>
	/// 通信完了時の処理
	/// 狼さんには秘密だゾ
	/// </summary>
	/// <param name="respons">コールバック元</param>
	/// <param name="exceptionCode">例外が出た時のコードのリスト．例外のときリストSendProcessで送ったものは全て即削除</param>
	/// <param name="bRetry">Retryを表示させるかどうか</param>
	/// <param name="bRetryFailGoTop">Retry失敗時のリザルトに戻るか、通信を切るだけか</param>
	/// <param name="enableErrorCheck">false hands the answer back as it came: no retry, dialog or title return</param>
	/// <param name="enableRecv">with the check off, whether the answer ends the waiting request</param>
	/// <typeparam name="T">RECV_DATA( APIResponseのクラスが送られる )</typeparam>
	public static T RecvProcess<T>(WWW respons, ResponseCode[] exceptionCode = null, bool bRetry = true, bool bRetryFailGoTop = true, bool enableErrorCheck = true, bool enableRecv = true) where T : APIResponse, new()
	{
		//通信リターン
		T response = CommResponse.GetResponse<T>(respons);
		// Builds the same key SendProcess used, by stripping the Res suffix instead of Req.
		string tParamType = response.GetType().ToString();
		tParamType = tParamType.Substring(0, tParamType.Length - 3);
		
		if (!enableErrorCheck)
		{
			if (enableRecv)
			{
				// With enableRecv false the entry is kept, so a later call can still settle it or
				// retry it.
				sendInfoList_.Remove(tParamType);
			}
			return response;
		}
		
		//サーバー応答エラー(自動でエラー内容が見えるダイアログも出る)
		if (response.result == (int)ResponseCode.CONNECTION_ERROR && retryCountForConnectionError_ < RETRY_COUNT_FOR_CONNECTION_ERROR)
		{
			//接続エラーリトライ処理
			CLog.Log("RecvProcess :  Retry For Connection Error - Count : " + retryCountForConnectionError_, CLog.LEVEL.WARNING);
			// RetryFunction looks up the entry by retryKey_, so the key is set first.
			retryKey_ = tParamType;
			RetryFunction();
			retryCountForConnectionError_++;
			// The caller gets the error response back; the resend's callback delivers the real
			// answer. With counts 0, 1 and 2 the request is resent; on a fourth connection error
			// the count is 3, so the code falls through to the retry dialog below.
			return response;
		}
		//接続エラーでここまで来たらリトライ失敗
		retryCountForConnectionError_ = 0;
		
		//成功
		if (response.result == (int)ResponseCode.SUCCESS)
		{
			//送った一覧の削除
			if (sendInfoList_.ContainsKey(tParamType))
			{
				// Once the entry is removed, RetryFunction can no longer resend this request.
				sendInfoList_.Remove(tParamType);
			}
			else
			{
				CLog.Log("RecvProcess :  tParamType Not Found", CLog.LEVEL.WARNING);
			}
			return response;
		}
		
		//例外(もっかい送ってもダメなエラー)
		if (exceptionCode != null)
		{
			// A result that matches any listed code is handed back unchanged, with no dialog, for
			// the caller to handle.
			for (int i=0; i<exceptionCode.Length; i++)
			{
				if (response.result == (int)exceptionCode[i])
				{
					//送った一覧の削除
					if (sendInfoList_.ContainsKey(tParamType))
					{
						sendInfoList_.Remove(tParamType);
					}
					else
					{
						CLog.Log("RecvProcess :  tParamType Not Found", CLog.LEVEL.WARNING);
					}
					
					return response;
				}
			}
		}

		if (response.result == (int)ResponseCode.NG_MAINTENANCE)	//メンテナンス終わるまでリトライ許可
		{
			Singleton<DialogManager>.Instance.AddDialog("MaintenanceDlg", response.result_message, MaintenaceMsgboxCallback);
			// From here on, SendProcess sends only "support_id/".
			bMaintenace_ = true;

			//送った一覧の削除(これをないと、もう一回送るたびに通信が増えていく)
			if (sendInfoList_.ContainsKey(tParamType))
			{
				sendInfoList_.Remove(tParamType);
			}
			else
			{
				CLog.Log("RecvProcess :  tParamType Not Found", CLog.LEVEL.WARNING);
			}
			return response;
		}
		
		if (response.result == (int)ResponseCode.NO_RESULT_FIELD || response.result == (int)ResponseCode.INVALID_PARAMETER)
		{
			// Pressing the button runs MoveTopMsgboxCallback, which loads the title scene.
			Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "タイトル画面に戻るゾ", MoveTopMsgboxCallback);
			//送った一覧の削除
			if (sendInfoList_.ContainsKey(tParamType))
			{
				sendInfoList_.Remove(tParamType);
			}
			else
			{
				CLog.Log("RecvProcess :  tParamType Not Found", CLog.LEVEL.WARNING);
			}
			return response;
		}
		//********************************
		//失敗かつ、引数で設定した例外コードでもない場合はリトライダイアログを出す
		if (sendInfoList_.ContainsKey(tParamType) && bRetry)
		{
			// The dialog only appears if the entry is still pending, because the retry needs the
			// stored info.
			NetworkErrorDlg dialog = Singleton<DialogManager>.Instance.AddDialog<NetworkErrorDlg>("NetworkErrorDlg", null, null, Dialog.Option.BLACK_MASK);
			// The callback sets retryKey_ again because another failure may have changed it before
			// the button is pressed.
			dialog.SetRetryInfo(() => { retryKey_ = tParamType; RetryFunction(); }, tParamType, bRetryFailGoTop);
			retryKey_ = tParamType;
		}
		

		//通信失敗

		//一応ここでとる値は間違いだと伝えておく
		//通信しちゃったらどっちにしろやり直しになるので特に値が何か気にしない
		response = new T();
		// A fresh T makes the caller see FAILURE with default fields instead of whatever the
		// server returned.
		response.result = (int)ResponseCode.FAILURE;

		return response;
	}

	//ゲームからの脱出
	private static void MoveTopMsgboxCallback(string buttonId)
	{
		// Marks the session as logged out before the scene change.
		Singleton<GlobalSceneDataManager>.Instance.bLogout_ = true;
		// Closes every dialog, including the one that triggered this callback, before the scene
		// loads.
		Singleton<DialogManager>.Instance.CloseAll();

		TimeScaleController.ForceSetTimeScale(1.0f);//ここでゲームスピードを強制的に戻す

		// Loads the title scene with false as the second argument.
		Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.TITLE_SCENE, false);
	}
	private static void MaintenaceMsgboxCallback(string buttonId)
	{
		// Application.Quit has no effect inside the Unity editor.
		Application.Quit();
	}

	//ここから再送ボタンを押した時の処理
	private static void RetryFunction()
	{
		//Retryにより送られるようになったもの
		if (retryKey_ == string.Empty) { return; }
		// retryKey_ must still be a key in sendInfoList_, because the indexer throws for a missing
		// key.
		CommConnection con = CommRequest.Create(sendInfoList_[retryKey_].apiCommand_, sendInfoList_[retryKey_].param_);
		con.OnResponse_ += sendInfoList_[retryKey_].responsCallback_;

		con.Send(sendInfoList_[retryKey_].bShowLoading_);

	}

	/// <summary>
	/// 送信者に送る際のデータ集合
	/// </summary>
	/// <remarks>
	/// 送られる変数：送るAPIコマンド、パラメーター、受け取るコールバック関数、ロードアニメーション
	/// </remarks>
	private class SendInfo
	{
		/// <summary>
		/// Path of the API command, resent unchanged on retry.
		/// </summary>
		public string apiCommand_;
		/// <summary>
		/// Request object, reused as-is, so it keeps the token read when it was constructed.
		/// </summary>
		public object param_;
		/// <summary>
		/// Callback reattached to each resend.
		/// </summary>
		public System.Action<WWW> responsCallback_;
		/// <summary>
		/// Whether a loading indicator is shown, passed to Send again on retry.
		/// </summary>
		public bool bShowLoading_;
	}
}

/// <summary>
/// Request with only the APIRequest base fields and no parameters.
/// </summary>
public class APIReqCoinsInfo : APIRequest{}

/// <summary>
/// Request with only the APIRequest base fields and no parameters.
/// </summary>
public class APIReqDiamondsInfo : APIRequest{}

/// <summary>
/// Request with only the APIRequest base fields and no parameters.
/// </summary>
public class APIReqLivesInfo : APIRequest{	}
