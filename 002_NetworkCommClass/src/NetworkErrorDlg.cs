/*
 * Network error dialog that offers retry or cancel. Static fields count how many times in a row
 * the same API has failed, across dialog instances. From the third consecutive call for one API, a
 * second panel replaces the normal one. Cancel clears the count and, if requested, sends the
 * player back to the title scene.
 */
using UnityEngine;

/// <summary>
/// ネットワークエラー時に使うダイアログ
/// </summary>
public class NetworkErrorDlg : DialogBase 
{
	/// <summary>
	/// 事前に指定したリトライ処理を実行する用のデリゲート
	/// </summary>
	public delegate void RetryCallback();


	[SerializeField]
	private GameObject basePanel_;


	[SerializeField]
	private GameObject countoverPanel_;


	//リトライ時に処理する関数
	RetryCallback retryCallback_;

	//[最低限の対応]
	//リトライした際に同じAPIだったらリトライ回数を数えるくらい仕組み
	static string networkApi_;
	static int retryCount_;

	private bool bMoveTop_;


	/// <summary>
	/// NGUI用Updateタイミングで一度だけ呼ばれる
	/// </summary>
	public override void	Start()
	{

		base.Start();
		//	テキスト設定
		commentLabel_.text = "ネットの状態が不安定です。";
	}

	public override void Close( bool bAnimation = true)
	{
		if ( (option_ & Dialog.Option.STOP_TIME_SCAIL) == Dialog.Option.STOP_TIME_SCAIL ) {
			TimeScaleController.RestoreTimeScale ("dialog");
		}
		
		Object.DestroyObject( this.gameObject );
	}
	
	
	/// <summary>
	/// リトライしてほしいときの情報登録
	/// </summary>
	/// <param name='callback'>Callback.</param>
	public void SetRetryInfo( RetryCallback callback, string networkApi, bool bMoveTop = false )
	{
		retryCallback_ = callback;

		bMoveTop_ = bMoveTop;

		basePanel_.SetActive( true );
		countoverPanel_.SetActive( false );

		//同じapiだったらカウント
		if(networkApi_ == networkApi)
		{
			retryCount_ ++;

			//リトライ回数が2回になったら別のパネルを出す
			if(retryCount_ >= 2)
			{
				basePanel_.SetActive( false );
				countoverPanel_.SetActive( true );
			}
		}
		//違うapiだったらリセット
		else
		{
			networkApi_ = networkApi;
			// A new API clears the move-to-title flag, so only a repeated failure of the same API
			// keeps bMoveTop set.
			bMoveTop_ = false;
			retryCount_ = 0;
		}
		

		
	}
	
	
	/// <summary>
	/// 再試行ボタンが押された時に呼ばれるメソッド
	/// </summary>
	public void OnRetry()
	{
		Close(false);


		if ( retryCallback_ != null ){
			retryCallback_();
		}
		
	}

	/// <summary>
	/// やめるボタンが押された時に呼ばれるメソッド
	/// </summary>
	public void OnCancel()
	{
		//リトライのカウントも戻す

		networkApi_ = string.Empty;
		retryCount_ = 0;

		if(bMoveTop_)
		{
			Singleton<GlobalSceneDataManager>.Instance.bLogout_ = true;
			// Every dialog is closed and normal time scale restored before the title scene loads.
			Singleton<DialogManager>.Instance.CloseAll(false);
			TimeScaleController.ForceSetTimeScale(1);
			Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.TITLE_SCENE, false, 0.3f, 0);
		}


		Close(false);
	}
}
