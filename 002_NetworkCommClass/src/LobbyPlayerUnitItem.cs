/*
 * Shows one team slot with its experience bar, level, rarity, leader mark and portrait, and opens
 * the unit info dialog on click. It records the unit's UniqueID at setup so IsChanged can compare
 * it with the unit now held. When the leader changes, it has its LobbyPlayerTeamItem clear every
 * leader mark before showing its own.
 */
using UnityEngine;

public class LobbyPlayerUnitItem : MonoBehaviour, ILeaderChanger
{
	public RareGradeObject gradeObject;
	private PlayerUnitData unitdata_;
	public GameObject leaderMask;

	/// <summary>
	/// 所属チーム
	/// </summary>
	LobbyPlayerTeamItem teamItem_;

	/// <summary>
	/// 変更前ユニットのユニークID保持用
	/// </summary>
	private long originalUnitUniqueId = -1;

	public CharacterIconHelper iconHelper;

	/// <summary>
	/// 経験値バー
	/// </summary>
	public ExperienceProgressBar expBar_;

	/// <summary>
	/// レベルラベル
	/// </summary>
	public UILabel lvLabel_;

	/// <summary>
	/// 枠スプライト
	/// </summary>
	public UISprite inboxSprite_;

	// Use this for initialization
	public void InitPlayerUnit( LobbyPlayerTeamItem teamItem, PlayerUnitData data, bool bLeader = false )
	{
		teamItem_ = teamItem;
		unitdata_ = data;
		// An empty slot only zeroes the experience bar; level label, grade, leader mark and
		// recorded ID keep their previous values, which leaves the ID at -1 on a fresh item.
		if( unitdata_ == null )
		{
			expBar_.SetExp( 0 );
		}
		else
		{
			expBar_.SetTable( Singleton< UnitInfoManager >.Instance.GetUnitExpTable() );
			expBar_.SetExp( unitdata_.Exp );
			lvLabel_.text = unitdata_.Level.ToString();
			// Recorded so IsChanged can tell later whether this slot's unit was swapped.
			originalUnitUniqueId = unitdata_.UniqueID;
			
			gradeObject.InitGrade( unitdata_.GetUnitInfo().rare );

			// 変数bLeaderでしかチェックしていなかったので、リーダーでない状態でリロードされても、リーダー表示が出ていた。
			if( bLeader )
			{
				// Set explicitly both ways, so a reused item that is no longer leader drops the
				// mark.
				leaderMask.SetActive( true );
			}
			else
			{
				leaderMask.SetActive( false );
			}
		}

		// The portrait is loaded only for an occupied slot.
		if( data != null )
		{
			iconHelper.GetComponent<UITexture>().mainTexture = Singleton< CustomTextureCacheManager >.Instance.GetUnitProfileTextureRoundCorner( data.UnitId );
		}

	}
	
	/// <summary>
	/// Unlike OnClick, this opens the dialog even for an empty slot and passes a null unit.
	/// </summary>
	public void OnCharacterClick()
	{
		// 詳細を表示
		var dialog = Singleton<DialogManager>.Instance.AddDialog( "UnitInfoPanelDlg", string.Empty, null, Dialog.Option.BLACK_MASK );
		if( dialog != null )
		{
			// 編成ユニットを押された
			dialog.GetComponent< UnitInfoPanel >().SetUnitData( this, teamItem_.GetTeamData(), unitdata_, true, null );
		}
	}
	
	/// 自分はリーダーなのでマスクする
	public void SetLeaderMask( bool bLeader )
	{	// 自分はリーダーなのでマスクする
		// A leader uses the "leader_info_bg" frame; otherwise the frame depends on whether the
		// slot holds a unit.
		if( bLeader == true )
		{
			leaderMask.SetActive (true);
			inboxSprite_.spriteName = "leader_info_bg";
		}
		else
		{
			leaderMask.SetActive (false);
			if( unitdata_ == null )
			{
				inboxSprite_.spriteName = "star_board_info";
			}
			else
			{
				inboxSprite_.spriteName = "star_board_info_select";
			}
		}
	}
	
	/// <summary>
	/// リーダーが変更された
	/// </summary>
	public void OnChangeLeader()
	{
		// Clears every item's leader state through the team first, so only this item shows the
		// mark afterwards.
		teamItem_.ResetLeaderItem();
		leaderMask.SetActive( true );
		Singleton<SoundManager>.Instance.PlayEffect( SoundManager.EFFECT_INDEX.LEADER_SETTING );
	}
	
	/// <summary>
	/// 変更前と変更後でユニットが入れ替わっているかをチェック
	/// </summary>
	/// <returns>入れ替わっている場合はtrue</returns>
	public bool IsChanged()
	{
		// Reports a change when an ID was recorded but the slot is now empty, or when the held
		// unit's UniqueID differs from the recorded one; -1 means no unit was recorded.
		if( unitdata_ == null )
		{
			if( originalUnitUniqueId != -1 )
			{
				return true;
			}
		}
		else
		{
			if( originalUnitUniqueId != unitdata_.UniqueID )
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// ユニットデータを取得。
	/// </summary>
	public PlayerUnitData GetUnitData()
	{
		return unitdata_;
	}

	void OnClick()
	{
		// Clicks on an empty slot do nothing.
		if( unitdata_ != null )
		{
			// 詳細を表示
			var dialog = Singleton<DialogManager>.Instance.AddDialog( "UnitInfoPanelDlg", string.Empty, null, Dialog.Option.BLACK_MASK );
			if( dialog != null )
			{
				// 編成ユニットを押された
				dialog.GetComponent< UnitInfoPanel >().SetUnitData( this, teamItem_.GetTeamData(), unitdata_, true, null );
			}
		}
	}
}
