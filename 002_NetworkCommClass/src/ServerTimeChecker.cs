/*
 * Detects a change of server day and returns the player to the title scene. The date is requested
 * at start and whenever the app resumes. The first reply fills static fields shared by every
 * instance. Each later reply that is at least one day newer updates the stored date and shows a
 * dialog; pressing OK there logs out and loads the title.
 */
using UnityEngine;

public class ServerTimeChecker : MonoBehaviour
{
	/// <summary>
	/// サーバー時間
	/// </summary>
	static System.DateTime serverTime_;

	/// <summary>
	/// サーバー時間設定済みか
	/// </summary>
	static bool bSetFirstTime_;

	// Use this for initialization
	void Start ()
	{
		RequestServerTime();
	}

	void OnApplicationPause( bool Pause )
	{
		// A false value means the app has resumed, so the date is checked again after time away.
		if( !Pause )
		{
			RequestServerTime();
		}
	}
	
	void RequestServerTime()
	{
		var request = new APIServerTimeReq();
		NetworkProcesser.SendProcess( "server_time/", request, ResponsServerTime, false );
	}

	void ResponsServerTime( WWW respons )
	{
		var result = NetworkProcesser.RecvProcess<APIServerTimeRes>( respons );
		if( result.result == 0 )
		{
			if( bSetFirstTime_ == false )
			{
				serverTime_ = new System.DateTime( result.field[0].year, result.field[0].month, result.field[0].day );
				bSetFirstTime_ = true;
			}
			else
			{
				var time = new System.DateTime( result.field[0].year, result.field[0].month, result.field[0].day );
				// Only year, month and day are kept, so replies within one day compare equal.
				// Stored 10th and reply 11th gives Days of 1 and raises the dialog.
				if( (time - serverTime_).Days > 0 )
				{
					// 次の日。タイトルに戻る。
					serverTime_ = time;
					Singleton<DialogManager>.Instance.AddDialog( "DefaultOk", "タイトル画面に戻るゾ", MessageBoxCallback );
				}
			}
		}
	}

	void MessageBoxCallback( string buttonId )
	{
		if( buttonId == "Ok" )
		{
			Singleton<GlobalSceneDataManager>.Instance.bLogout_ = true;
			Singleton<DialogManager>.Instance.CloseAll();
			TimeScaleController.ForceSetTimeScale( 1.0f );
			Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.TITLE_SCENE, false);
		}
	}
}
