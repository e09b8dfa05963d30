/*
 * Fills the player's profile dialog once, on start, from the user and unit info singletons. It
 * shows the leader unit's picture and rarity, the name and level, the experience bar and text, and
 * the unit and friend counts against their caps. It also shows the VIP time left and the clear
 * passes. Closing always skips the animation.
 */
using UnityEngine;

public class MyProfileDlg : DialogBase {
	//-----------------------------------------------------------------------------------------------
	[SerializeField]
	public UILabel nickLabel;

	[SerializeField]
	public UILabel levelLabel;

	[SerializeField]
	public ExperienceProgressBar lvBar;
	
	[SerializeField]
	public UILabel levelPercentLabel;

	[SerializeField]
	public UILabel unitCountLabel;

	[SerializeField]
	public UILabel friendCountLabel;
	
	[SerializeField]
	public UILabel leaderUnitNameLabel;
	
	[SerializeField]
	public UILabel expDetailLabel;

	[SerializeField]
	public RareGradeObject rareOb;

	[SerializeField]
	public UITexture profileUiTexture;

	[SerializeField]
	public UILabel vipLabel;

	[SerializeField]
	public UILabel clearPassLabel;

	[SerializeField]
	public GameObject normalBg;

	[SerializeField]
	public GameObject vipBg;




	//-----------------------------------------------------------------------------------------------
	public override void Start()
	{
		Singleton<SoundManager>.Instance.PlayEffect(SoundManager.EFFECT_INDEX.DEFAULT_POPUP, false);

		profileUiTexture.GetComponent<CharacterIconHelper>().SetBodyTexture(Singleton<UserInfoManager>.Instance.ProfileUnitId);

		rareOb.InitGrade( Singleton<UnitInfoManager>.Instance.GetUnitInfo( Singleton<UserInfoManager>.Instance.ProfileUnitId ).rare );

		nickLabel.text = Singleton<UserInfoManager>.Instance.Nickname;
		levelLabel.text = string.Format( "Lv.{0}", Singleton<UserInfoManager>.Instance.Level );

		lvBar.SetTable( Singleton<UserInfoManager>.Instance.GetUserExpTable() );
		lvBar.SetExp( Singleton<UserInfoManager>.Instance.Exp );

		// The bar's progress from 0 to 1 becomes a whole percent rounded down, so 0.537 shows 53%.
		levelPercentLabel.text = string.Format( "{0:N0}%", Mathf.FloorToInt (lvBar.GetProgressBarValue() * 100 ) );

		unitCountLabel.text = string.Format( "{0}/{1}", Singleton<UserInfoManager>.Instance.GetAllUnitList().Count, ScCommValuse.maxLimitUnitCount );

		int friendCnt = 0;
		// Only friends of the PLAYER type count toward the cap.
		for(int i = 0; i < Singleton<UserInfoManager>.Instance.GetFriendList().Count; i++) {
			if(Singleton<UserInfoManager>.Instance.GetFriendList()[i].playerType_ == Define.PlayerType.PLAYER) friendCnt++;
		}
		friendCountLabel.text = string.Format( "{0}/{1}", friendCnt, ScCommValuse.maxLimitFriendCount );
		
		leaderUnitNameLabel.text = Singleton<UnitInfoManager>.Instance.GetUnitInfo( Singleton<UserInfoManager>.Instance.ProfileUnitId ).name;
		
		// The table is indexed by level: entry Level-1 is the total experience where the current
		// level starts, and entry Level is where the next level begins. Once Level reaches the
		// table length there is no next entry, so MAX is shown.
		if(Singleton<UserInfoManager>.Instance.Level >= Singleton<UserInfoManager>.Instance.GetUserExpTable().Count) {
			expDetailLabel.text = "MAX";
		}
		else {
			// With a table of 0, 100, 250, Level 2 and Exp 180, n is 80 and d is 150, shown as
			// 80/150.
			int n = Singleton<UserInfoManager>.Instance.Exp - Singleton<UserInfoManager>.Instance.GetUserExpTable()[Singleton<UserInfoManager>.Instance.Level-1];
			int d = Singleton<UserInfoManager>.Instance.GetUserExpTable()[Singleton<UserInfoManager>.Instance.Level] - Singleton<UserInfoManager>.Instance.GetUserExpTable()[Singleton<UserInfoManager>.Instance.Level-1];
			expDetailLabel.text = string.Format("[fcfb03]{0}[ccfdcc]/{1}", n, d);
		}



		if ( Singleton<UserInfoManager>.Instance.RemainMonthlyTicketSec > 0 ){
			vipBg.SetActive(true);
			normalBg.SetActive(false);
			vipLabel.transform.parent.gameObject.SetActive(true);

			// Seconds are cut to whole hours and then to days. 100000 seconds gives h = 27 and d =
			// 1, shown as 1 day and 3 hours. Under one day, only the hours appear.
			int h = Singleton<UserInfoManager>.Instance.RemainMonthlyTicketSec / 3600;
			int  d = h / 24;
			Debug.Log ( h );
			if ( d > 0 ){
				vipLabel.text = string.Format ( "VIP{0}日{1}時間",d,h%24);
			}else {
				vipLabel.text = string.Format ( "VIP{0}時間",h);
			}
		}else {
			vipBg.SetActive(false);
			normalBg.SetActive(true);
			vipLabel.transform.parent.gameObject.SetActive(false);
		}

		clearPassLabel.text = string.Format ("\t{0}/{1}",Singleton<UserInfoManager>.Instance.ClearTicket,ScCommValuse.maxLimitclearTicketCount);


	}
	
	/// <summary>
	/// 閉じる
	/// </summary>
	public override void Close( bool bAnimation )
	{
		base.Close( false );
	}

}
