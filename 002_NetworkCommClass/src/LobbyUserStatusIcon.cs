/*
 * Keeps one booster icon in the attached UIGrid and refreshes it ten times a second through
 * InvokeRepeating. The icon is created once, on the first tick, in either booster state. While
 * UserInfoManager reports booster seconds left, the icon shows the remaining hours and minutes;
 * otherwise its time label is hidden.
 */
using UnityEngine;

public class LobbyUserStatusIcon : MonoBehaviour
{
	/// <summary>
	/// ブースターアイコンプレハブ
	/// </summary>
	public GameObject boosterIconPrefab_;

	/// <summary>
	/// ブースターアイコン
	/// </summary>
	GameObject boosterIcon_;

	/// <summary>
	/// ブースター残り時間ラベル
	/// </summary>
	UILabel boosterRemainLabel_;

	/// <summary>
	/// アイコン管理グリッドコンポーネント
	/// </summary>
	UIGrid grid_;

	private void Start()
	{
		grid_ = GetComponent<UIGrid>();
		InvokeRepeating( "UpdateStatus", 0.1f, 0.1f );
	}

	/// <summary>
	/// アイコン更新を行う。
	/// </summary>
	void UpdateStatus()
	{
		if( Singleton <UserInfoManager>.Instance.BoosterSec > 0 )
		{
			if( boosterIcon_ == null )
			{
				// 生成
				boosterIcon_ = NGUITools.AddChild( grid_.gameObject, boosterIconPrefab_ );
				// The prefab needs a child named "Label", which carries the UILabel.
				boosterRemainLabel_ = boosterIcon_.transform.FindChild( "Label" ).GetComponent<UILabel>();
				grid_.repositionNow = true;
			}

			if( boosterRemainLabel_ != null )
			{
				if( boosterRemainLabel_.gameObject.activeSelf == false )
				{
					boosterRemainLabel_.gameObject.SetActive( true );
				}

				// 残り時間算出
				var nowTime = System.DateTime.Now;
				// Remaining time is BoosterSec minus the seconds since boosterTimeStamp_. For
				// example, 7200 stored and 1800 elapsed gives 5400, which shows as 1時間30分.
				var diff = nowTime - Singleton<UserInfoManager>.Instance.boosterTimeStamp_;
				var boosterSec = (int)( Singleton<UserInfoManager>.Instance.BoosterSec - (float)diff.TotalSeconds );

				int hour, minute;
				hour = boosterSec / 3600;
				minute = ( boosterSec % 3600 ) / 60;

				// 時間が0になったのでブースター解除
				if( boosterSec <= 0 )
				{
					// Zeroing BoosterSec sends the next tick into the branch that keeps the label
					// hidden.
					boosterRemainLabel_.gameObject.SetActive( false );
					Singleton<UserInfoManager>.Instance.BoosterSec = 0;
				}

				// ラベル更新
				boosterRemainLabel_.text = string.Format( "{0}時間", hour )
					+ string.Format( "{0}分", minute );
			}
		}
		else
		{
			if( boosterIcon_ == null )
			{
				// 生成
				boosterIcon_ = NGUITools.AddChild( grid_.gameObject, boosterIconPrefab_ );
				boosterRemainLabel_ = boosterIcon_.transform.FindChild( "Label" ).GetComponent<UILabel>();
				grid_.repositionNow = true;
				boosterRemainLabel_.gameObject.SetActive( false );
			}
			else if( boosterRemainLabel_.gameObject.activeSelf == true )
			{
				boosterRemainLabel_.gameObject.SetActive( false );
			}
		}
	}
}
