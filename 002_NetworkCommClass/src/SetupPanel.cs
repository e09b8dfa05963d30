/*
 * Setup panel with BGM and SE toggles and a Facebook logout button. On enable it reads the mute
 * flags from the sound manager, not from the saved store. Each toggle change mutes or unmutes,
 * then writes both toggles to the "setup" store as 1 or 0.
 */
using UnityEngine;

/// <summary>
/// セットアッププログラム
/// </summary>
public class SetupPanel : MonoBehaviour 
{
//--DATA-------------------------------------------------------------------------

	/// <summary>
	/// facebookログアウトボタン
	/// </summary>
	[SerializeField]
	private UIButton fbLogoutBt_;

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
	
//--UNITY METHOD---------------------------------------------

	void OnEnable()
	{
		// The button is only turned on here, never off, so when not logged in it stays as it was
		// left.
		if( Singleton<FacebookManager>.Instance.IsLogin() ) {
			fbLogoutBt_.gameObject.SetActive( true );
		}

		// A muted channel leaves its toggle untouched rather than setting it to false.
		if( !Singleton<SoundManager>.Instance.IsBgmMute ) {
			bgmToggle_.value = true;
		}

		if( !Singleton<SoundManager>.Instance.IsSeMute ) {
			seToggle_.value = true;
		}
	}
	
//--METHOD---------------------------------------------

	/// <summary>
	/// セーブ
	/// </summary>
	private void Save()
	{
		DataSaveManager dataSave = new DataSaveManager( "setup" );
		dataSave.Load();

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

		dataSave.Save ();
	}

	/// <summary>
	/// BGMチェック
	/// </summary>
	public void BgmCheck()
	{
		if( bgmToggle_.value ) {
			Singleton<SoundManager>.Instance.BgmMute(false);
		}
		else {
			Singleton<SoundManager>.Instance.BgmMute(true);
		}
		Save ();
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
		Save ();
	}

	/// <summary>
	/// FBログアウト
	/// </summary>
	public void OnFacebookLogout()
	{
		Singleton<FacebookManager>.Instance.Logout();
		// The button is hidden only if the manager reports being logged out after the call.
		if( !Singleton<FacebookManager>.Instance.IsLogin() ) {
			fbLogoutBt_.gameObject.SetActive( false );
		}
	}
	
}
