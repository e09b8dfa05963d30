/*
 * Fills one ranking row and opens the friend team dialog for that player when the row is clicked.
 * The profile picture depends on whose row it is: the local player, a friend, or anyone else.
 */
using UnityEngine;

public class RankingPlayerItem : MonoBehaviour
{
	int level_;
	string playerId_;

	public UILabel levelLabel_;
	public UILabel nameLabel_;
	public UILabel rankLabel_;
	public UILabel scoreLabel_;

	RankingPlayerInfo rankInfo_;
	Texture profileTexture_;


	// Use this for initialization
	void Start () {
	
	}

	public void InitRankItem( int rank, RankingPlayerInfo info)
	{
		rankInfo_ = info;
		playerId_ = rankInfo_.player_id;

		levelLabel_.text = string.Format( "Lv.{0}", rankInfo_.level);
		nameLabel_.text = rankInfo_.nickname;
		rankLabel_.text = rank.ToString();
		// N0 adds group separators with no decimals; for example, 1234567 becomes "1,234,567"
		// under an English culture.
		scoreLabel_.text = string.Format("{0:N0}", info.score);
		level_ = info.level;

		// For the player's own row, the Facebook photo stamped with the round-corner mask is used
		// when logged in; otherwise the cached image of the player's profile unit is used. Friends
		// get their cached photo, and others get the cached image of info.profile_unit_id.
		if (info.is_me) {
			// FB与和の場合はアイコン直接取得
			if( Singleton<FacebookManager>.Instance.IsLogin() == true){
				profileTexture_ = (Texture)Singleton<FacebookManager>.Instance.GetMyFacebookInfo().photo_;
				
				var roundCorner = ImageEffecter.CopyTexture( Resources.Load<Texture2D>( "Texture/roundCorner"));
				profileTexture_ = ImageEffecter.AlphaStamp( (Texture2D)profileTexture_, (Texture2D)roundCorner);
			}else{
				profileTexture_ = Singleton<CustomTextureCacheManager>.Instance.GetUnitProfileTextureRoundCorner( Singleton<UserInfoManager>.Instance.ProfileUnitId);
			}
		}else if( Singleton<UserInfoManager>.Instance.IsFriend( info.player_id)){
			// 既に友達の場合はキャッシュ上のTextureを設定
			profileTexture_ = Singleton<UserInfoManager>.Instance.GetFriendPhotoCornerRound(info.player_id);
		}else{
			profileTexture_= Singleton<CustomTextureCacheManager>.Instance.GetUnitProfileTextureRoundCorner( info.profile_unit_id);
		}
		// Requires a child named "Texture" that carries a UITexture.
		transform.FindChild("Texture").GetComponent<UITexture>().mainTexture = profileTexture_;

	}

	public void OnClick()
	{
		GameObject ob = Singleton<DialogManager>.Instance.AddDialog( "FriendTeamInfoDlg", string.Empty, null, Dialog.Option.BLACK_MASK);
		if( ob != null){
			// The name is read back from the label, so InitRankItem must have run first.
			ob.GetComponent<FriendTeamInfoPanel>().InitPanel(playerId_, nameLabel_.text, level_);
		}
	}
}
