/*
 * Shows the player's portrait, level and experience bar, and switches between a normal and a VIP
 * frame set depending on whether RemainMonthlyTicketSec is positive. UpdateLevelFrame hides both
 * sets, shows the matching one, picks the frame sprite and writes the remaining time. Update calls
 * it again when the visible set no longer matches the ticket state, which it checks through the
 * first object of each set. While the ticket lasts, Update also refreshes the remaining time every
 * frame. Clicking opens the profile dialog.
 */
using UnityEngine;

public class UserLevelDisplayButton : MonoBehaviour
{
	public UITexture profileTexture;
	public UILabel lvLabel;
	public GameObject maxMark;

	public ExperienceProgressBar lvBar;

	// Use this for initialization
	void Start ()
	{
		// プロフィール更新
		profileTexture.mainTexture = UnitPhoto.GetProfilePhoto( Singleton<UserInfoManager>.Instance.ProfileUnitId );
		
		// レベル更新
		lvLabel.text = "Lv." + Singleton<UserInfoManager>.Instance.Level;
		lvBar.SetTable( Singleton< UserInfoManager >.Instance.GetUserExpTable() );
		lvBar.SetExp( Singleton< UserInfoManager >.Instance.Exp );

		// レベルがMAXだったら
		if( Singleton<UserInfoManager>.Instance.Level >= 99 )
		{
			// レベルラベルを非表示にする
			lvLabel.gameObject.SetActive( false );

			// MAXと表示している要素を表示にする
			maxMark.SetActive( true );
		}
		else
		{
			// MAXと表示している要素を非表示にする
			maxMark.SetActive( false );
		}

		UpdateLevelFrame();
	}

	/// <summary>
	/// 枠更新
	/// </summary>
	void UpdateLevelFrame()
	{
		// 枠とバーエリアを非表示にする
		foreach( var go in normalSet )
		{
			// Both sets are hidden first so that only the matching one ends up visible.
			go.SetActive( false );
		}
		foreach( var go in vipSet )
		{
			go.SetActive( false );
		}

		if( Singleton< UserInfoManager >.Instance.RemainMonthlyTicketSec > 0 )
		{ 	// チケット有効

			// 枠とバーエリアを表示する
			foreach( var go in vipSet )
			{
				go.SetActive( true );
			}
			GetComponent<UISprite>().spriteName = "13_vip_lv_info_frame";
		}
		else
		{	// 無効
			// 枠とバーエリアを表示する
			foreach( var go in normalSet )
			{
				go.SetActive( true );
			}
			GetComponent<UISprite>().spriteName = "01_frame_02";
		}

		// 残り時間更新
		int hour, day, restSec;
		// Days come from whole hours: 90000 seconds gives 25 hours and 1 day, shown as VIP1日,
		// while 7200 seconds gives 2 hours and 0 days, shown as VIP2時間.
		restSec = Singleton< UserInfoManager >.Instance.RemainMonthlyTicketSec;
		hour = restSec / 3600;
		day = hour / 24;

		// 日の表示
		if( day > 0 )
		{
			remainVipLabel.text = string.Format( "VIP{0}日", day );
		}
		else
		{
			remainVipLabel.text = string.Format( "VIP{0}時間", hour );
		}
	}

	/// <summary>
	/// normalSet and vipSet must each hold at least one object, since their first entries tell
	/// which set is showing.
	/// </summary>
	void Update ()
	{
		// ステータスが普通でチケット有効だったら更新
		if( normalSet[ 0 ].activeSelf && Singleton< UserInfoManager >.Instance.RemainMonthlyTicketSec > 0 )
		{
			UpdateLevelFrame();
		}

		// ステータスがVIP[チケット有効]で
		if( vipSet[ 0 ].activeSelf )
		{
			// チケット無効になったら更新
			if( Singleton< UserInfoManager >.Instance.RemainMonthlyTicketSec <= 0 )
			{
				UpdateLevelFrame();
			}
		}

		// 残り時間を更新
		if( Singleton< UserInfoManager >.Instance.RemainMonthlyTicketSec > 0 )
		{
			// Refreshed every frame because the remaining seconds can drop without any switch of
			// frame set.
			int hour, day, restSec;
			restSec = Singleton< UserInfoManager >.Instance.RemainMonthlyTicketSec;
			hour = restSec / 3600;
			day = hour / 24;

			// 日の表示
			if( day > 0 )
			{
				remainVipLabel.text = string.Format( "VIP{0}日", day );
			}
			else
			{
				remainVipLabel.text = string.Format( "VIP{0}時間", hour );
			}
		}

	}

	void OnClick()
	{
		Singleton<DialogManager>.Instance.AddDialog( "MyProfileDlg" );
	}

	/// <summary>
	/// 残り回数ラベル
	/// </summary>
	public UILabel remainVipLabel;

	/// <summary>
	/// 通常時のセット
	/// </summary>
	public GameObject[] normalSet;

	/// <summary>
	/// VIP時のセット
	/// </summary>
	public GameObject[] vipSet;
}
