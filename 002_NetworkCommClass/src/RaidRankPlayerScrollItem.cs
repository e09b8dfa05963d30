/*
 * Fills one row of the raid ranking list with a player's rank, name, level, score, medal and
 * portrait, and opens that player's team dialog when tapped. InitItem must run before any click,
 * since OnClick reads the player data it stores.
 */
using UnityEngine;
using System;

public class RaidRankPlayerScrollItem : MonoBehaviour
{
	private const string medalFormat = "36_medal_{0:D2}";

	public UILabel rankLabel_ = null;
	public UILabel nameLabel_ = null;
	public UILabel lvLabel_ = null;
	public UILabel scoreLabel_ = null;
	public UITexture playerTexture_ = null;
	private APIRaidRecordRes.Field rankPlayerData_ = null;

	public CharacterIconHelper rewardUnit_;
	public UISprite rewardItem_;
	public UISprite medalSprite_;
	public UILabel countLabel_;
	public GameObject sealIcon_;
	public GameObject LvMax;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	public void InitItem( int rank , APIRaidRecordRes.Field field , APIRaidRewardRes.Field reward  )
	{
		//グリッドの初期化
		rewardItem_.gameObject.SetActive(false);
		rewardUnit_.gameObject.SetActive(false);
		countLabel_.gameObject.SetActive(false);
		sealIcon_.SetActive(false);
		
		rankPlayerData_ = field;
		rankLabel_.text = rank.ToString();
		nameLabel_.text = rankPlayerData_.nick.ToString();
		lvLabel_.text = "Lv." + rankPlayerData_.level.ToString();

		scoreLabel_.text =  string.Format("{0:N0}", field.score);
		// When the player's level is at or beyond the number of entries in the experience table,
		// the max-level marker replaces the level label.
		if(Singleton<UserInfoManager>.Instance.GetUserExpTable().Count <= rankPlayerData_.level)
		{
			LvMax.gameObject.SetActive(true);
			lvLabel_.text = "Lv.Max";
			lvLabel_.gameObject.SetActive(false);
		}


		// Ranks below 5 get their own medal number, and every rank from 5 up shares medal 5: rank
		// 3 formats as 36_medal_03 and rank 8 as 36_medal_05.
		if(rank < 5)
		{
			medalSprite_.spriteName = string.Format( medalFormat , rank );
		}
		else
		{
			medalSprite_.spriteName = string.Format(medalFormat , 5);
		}

		// Portraits fall back in order. A cached friend photo comes first. For the local player,
		// the logged-in account photo stamped with the round-corner mask is used, or else the
		// profile unit texture. A known friend gets the rounded friend photo, and anyone else gets
		// a random unit profile texture.
		Texture photo = Singleton<UserInfoManager>.Instance.GetFriendPhoto( rankPlayerData_.player_id );
		if( photo == null )
		{
			if( Singleton<FacebookManager>.Instance.IsLogin() && Singleton<UserInfoManager>.Instance.PlayerId == rankPlayerData_.player_id )
			{
				Texture2D texture = Singleton<FacebookManager>.Instance.GetMyFacebookInfo().photo_;
				Texture2D mask = Resources.Load<Texture2D>("Texture/roundCorner");
				playerTexture_.mainTexture = ImageEffecter.AlphaStamp( texture , mask );
			}
			else if( Singleton<UserInfoManager>.Instance.PlayerId == rankPlayerData_.player_id )
			{
				playerTexture_.mainTexture = Singleton<CustomTextureCacheManager>.Instance.GetUnitProfileTextureRoundCorner( Singleton<UserInfoManager>.Instance.ProfileUnitId );
			}
			else
			{
				FriendInfo friendInfo = Singleton<UserInfoManager>.Instance.GetFriendInfo( rankPlayerData_.player_id );
				if( friendInfo != null )
				{
					playerTexture_.mainTexture = Singleton<UserInfoManager>.Instance.GetFriendPhotoCornerRound( rankPlayerData_.player_id );
				}
				else
				{
					// Random.Range with integer bounds excludes the upper bound, so the unit id is
					// between 1 and 9.
					playerTexture_.mainTexture = Singleton<CustomTextureCacheManager>.Instance.GetUnitProfileTextureRoundCorner( UnityEngine.Random.Range( 1 , 10 ) );
				}
			}
		}
		else
		{
			playerTexture_.mainTexture = photo;
		}
	}

	private void OnClick()
	{
		GameObject dialogGameObject = Singleton<DialogManager>.Instance.AddDialog( "FriendTeamInfoDlg", string.Empty, null ,Dialog.Option.BLACK_MASK );
		
		if( dialogGameObject != null )
		{
			dialogGameObject.GetComponent<FriendTeamInfoPanel>().InitPanel(rankPlayerData_.player_id ,
			                                                               rankPlayerData_.nick,
			                                                               (int)rankPlayerData_.level );
		}
	}
}
