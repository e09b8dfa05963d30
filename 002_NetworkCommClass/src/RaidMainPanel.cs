/*
 * Drives the raid boss screen. It refreshes the cached raid from the server, lays out the boss
 * state and join controls, and then chains two more requests to fill the ranking list and reward
 * slots. Each callback sends the next request in the order raid_all, raid_record, raid_reward, so
 * the reward step can rely on the sorted ranking list. Countdowns come from the server's remaining
 * seconds minus the time elapsed since the local timeStamp set on receipt, and Update redraws them
 * every frame.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

public class RaidMainPanel : MonoBehaviour
{
	private List<APIRaidRecordRes.Field> rankPlayerList_ = null;

	public UIGrid grid_ = null ;
	public GameObject raidRankItemPrefab_ = null ;

	//boss info
	public UISlider raidBossGuageBar_;
	public UILabel remainTimeLabel;
	public UILabel bossNameLabel;
	public UILabel bossLevelLabel;
	public UILabel bossHpLabel;
	public CharacterIconHelper bossIconHelper_;
	public UIButton joinButton_;
	public RaidChallengerPanel challengerPanel_;
	public RaidRewardInfoItem[] rewardInfoList;
	private float remainTime;
	public GameObject timeOverMask;
	public GameObject bossClearMask;
	public GameObject bossAppearMark;
	public UILabel rejoinRemainTimeLabel;
	private float rejoinRemainTime;
	public GameObject levelLimitTipLabel;

	/// <summary>
	/// The raid being shown. It starts as the global raidInfoData and is replaced by the refreshed
	/// entry with the same raid_uuid.
	/// </summary>
	private APIRaidAllRes.Field raidData_;

	private void Start ()
	{
		raidData_ = Singleton<GlobalSceneDataManager>.Instance.raidInfoData;
		RequestRaidBossList();
	}

	private void RequestRaidBossList()
	{
		APIRaidAllReq reqData = new APIRaidAllReq();
		NetworkProcesser.SendProcess( "raid_all/" , reqData , ResponsRaidBossList , true );
	}

	/// <summary>
	/// Each raid visited is stamped with the local receive time, and the one with a matching
	/// raid_uuid replaces both the global and local copy and ends the loop. Setting runs even when
	/// the request fails, using the raid data already held.
	/// </summary>
	private void ResponsRaidBossList( WWW respons )
	{
		APIRaidAllRes resData = NetworkProcesser.RecvProcess<APIRaidAllRes>( respons , null , true , true );
		if( resData.result == (int)Define.ResponseResult.SUCCESS )
		{
			//情報設定
			foreach( APIRaidAllRes.Field raidInfo in resData.field )
			{
				raidInfo.timeStamp = DateTime.Now;

				if( raidData_.raid_uuid == raidInfo.raid_uuid )
				{
					Singleton<GlobalSceneDataManager>.Instance.raidInfoData = raidInfo;
					raidData_ = raidInfo;
					break;
				}
			}
		}

		Setting();
	}

	void Setting()
	{
		bossClearMask.SetActive(false);
		timeOverMask.SetActive(false);
		levelLimitTipLabel.SetActive(false);
		rejoinRemainTimeLabel.gameObject.SetActive(false);
		joinButton_.gameObject.SetActive(true);

		//リストクリア
		for( int i = 0 ; i < grid_.transform.childCount ; i++ ){
			// Destroy is deferred to the end of the frame, so childCount stays fixed while this
			// loop runs by index.
			Destroy( grid_.transform.GetChild( i ).gameObject );
		}

		//boss info
		raidBossGuageBar_.value = (float)raidData_.raid_hp / (float)raidData_.raid_max_hp;
		raidBossGuageBar_.transform.FindChild("Label").GetComponent<UILabel>().text = string.Format("{0:N1}%", raidBossGuageBar_.value * 100f);

		if(raidData_.remain_time != 0)
		{
			// Seconds are split into hours, minutes and seconds, so 3725 shows as 1 hour, 02
			// minutes, 05 seconds. A remain_time of zero hides the timer and the join button.
			int remainHours = ((int)raidData_.remain_time / 60 / 60);
			remainTimeLabel.text = string.Format("{0}時間{1:D2}分{2:D2}秒", remainHours, ((int)raidData_.remain_time % (60 * 60))/60 , raidData_.remain_time % 60);
			bossAppearMark.SetActive(true);
		}
		else
		{
			remainTimeLabel.transform.parent.gameObject.SetActive(false);
			joinButton_.gameObject.SetActive(false);
			bossAppearMark.SetActive(false);
		}
		// Seconds elapsed since the raid data was stamped, which are subtracted from the server's
		// countdowns below.
		TimeSpan timeStampSpace = ( DateTime.Now - raidData_.timeStamp );

		// Checked in order, and only the first matching branch applies: a finished raid, a level
		// gap, another player's running challenge, then a rejoin cooldown.
		if(raidData_.status.ToLower() != "playing")
		{
			if(raidData_.status.ToLower() == "succeed")
			{
				bossClearMask.SetActive(true);
				remainTimeLabel.gameObject.SetActive(false);
				joinButton_.gameObject.SetActive(false);
				timeOverMask.SetActive(false);
				bossAppearMark.SetActive(false);
			}
			else if(raidData_.status.ToLower() == "failed")
			{
				timeOverMask.SetActive(true);
				remainTimeLabel.gameObject.SetActive(false);
				joinButton_.gameObject.SetActive(false);
				timeOverMask.SetActive(true);
				bossAppearMark.SetActive(false);
			}

			joinButton_.SetState(UIButtonColor.State.Disabled, true);
			joinButton_.collider2D.enabled = false;
		}
		else if(Mathf.Abs((int)raidData_.level - (int)Singleton<UserInfoManager>.Instance.Level)  > 5)
		{
			// A boss more than 5 levels away from the player, such as a level 30 boss against a
			// level 24 player, hides the join button and shows the level tip.
			joinButton_.gameObject.SetActive(false);
			levelLimitTipLabel.SetActive(true);
		}
		else if(raidData_.join_player_nickname != null && raidData_.join_player_nickname != string.Empty )
		{
			// The challenger panel opens only while the raid still has time left once the elapsed
			// seconds are taken off.
			if(raidData_.remain_time - (long)timeStampSpace.TotalSeconds > 0)
			{
				joinButton_.SetState(UIButtonColor.State.Disabled, true);
				joinButton_.collider2D.enabled = false;
				
				//他のプレイヤーがすでに参加している
				challengerPanel_.ShowPanel( this , raidData_ );
				joinButton_.gameObject.SetActive(false);
			}
		}
		else if(raidData_.rejoin_remain_time - (long)timeStampSpace.TotalSeconds > 0)
		{
			//再参加まで待機時間が経過していない
			rejoinRemainTimeLabel.gameObject.SetActive(true);
			// The cooldown left now: 600 seconds from the server with 45 elapsed leaves 555.
			rejoinRemainTime = raidData_.rejoin_remain_time - (long)timeStampSpace.TotalSeconds;
			joinButton_.gameObject.SetActive(false);
		}

		remainTime = raidData_.remain_time - (float)timeStampSpace.TotalSeconds;
		bossNameLabel.text = Singleton<UnitInfoManager>.Instance.GetUnitInfo(raidData_.boss_id).name;
		bossLevelLabel.text = "Lv." + raidData_.level;
		bossHpLabel.text = string.Format("[fdcc34]{0}[999997]/{1}", raidData_.raid_hp ,raidData_.raid_max_hp);

		//次の処理のリクエストを送信
		RequestRaidRecord();


		//インボーク
		InvokeRaidbossTextureSetting();
	}

	/// <summary>
	/// Recomputes the countdown from the timestamp each frame instead of decrementing it. When time
	/// runs out, the countdown is clamped to zero and, unless the boss was cleared, the time-over
	/// mask replaces the join button.
	/// </summary>
	void Update()
	{
		//残り時間の処理レイドバトル開始まで
		TimeSpan timeStampSpace = ( DateTime.Now - raidData_.timeStamp );
		remainTime = raidData_.remain_time - (float)timeStampSpace.TotalSeconds;
		if(remainTime < 0)
		{
			remainTime = 0;
			remainTimeLabel.text = string.Format("{0}時間{1:D2}分{2:D2}秒", 0, 0, 0);
			if(bossClearMask.activeSelf == false)
			{
				bossAppearMark.SetActive(false);
				timeOverMask.SetActive(true);
				joinButton_.gameObject.SetActive(false);
			}
		}
		
		if(remainTime >= 0)
		{
			int remainHours = ((int)remainTime / 60 / 60);
			remainTimeLabel.text = string.Format("{0}時間{1:D2}分{2:D2}秒", remainHours, ((int)remainTime % (60 * 60))/60 , (int)remainTime % 60);
		}

		//再参加まで待機時間
		if(rejoinRemainTimeLabel.gameObject.activeSelf)
		{
			// While the rejoin label is visible, the cooldown is recomputed the same way. When it
			// reaches zero, the label hides and the join button is enabled and shown again.
			timeStampSpace = ( DateTime.Now - raidData_.timeStamp );
			rejoinRemainTime = raidData_.rejoin_remain_time - (float)timeStampSpace.TotalSeconds;
			rejoinRemainTime -= Time.deltaTime;
			if(rejoinRemainTime < 0)
			{
				rejoinRemainTime = 0;
				rejoinRemainTimeLabel.gameObject.SetActive(false);
				joinButton_.SetState(UIButtonColor.State.Normal, true);
				joinButton_.collider2D.enabled = true;
				joinButton_.gameObject.SetActive(true);
			}
			
			if(rejoinRemainTime >= 0)
			{
				int remainHours = ((int)rejoinRemainTime / 60 / 60);
				rejoinRemainTimeLabel.text = string.Format("{0}時間{1:D2}分{2:D2}秒", remainHours, ((int)rejoinRemainTime % (60*60))/60 , (int)rejoinRemainTime % 60);
			}
		}
	}
	
	void InvokeRaidbossTextureSetting(){
		bossIconHelper_.SetBodyTexture(raidData_.boss_id);
		UITexture bossTexture = bossIconHelper_.GetComponent<UITexture>();
		// Sizes the texture to its source pixels, then fixes the height at 160 and lets the width
		// follow the aspect ratio.
		bossTexture.MakePixelPerfect();
		bossTexture.keepAspectRatio  = UITexture.AspectRatioSource.BasedOnHeight;
		bossTexture.height = 160;
	}

	// send raid record request
	private void RequestRaidRecord()
	{
		APIRaidRecordReq reqData = new APIRaidRecordReq();
		reqData.raid_uuid = raidData_.raid_uuid;
		NetworkProcesser.SendProcess( "raid_record/" , reqData , ResponsRaidRecord , true );
	}

	//他のプレイヤーがレイドチャレンジした後のコールバック
	public void OnAnotherRaidChallengerTimeEnd()
	{
		//再参加待ち時間
		TimeSpan timeStampSpace = ( DateTime.Now - raidData_.timeStamp );
		// If the rejoin cooldown is still running, the rejoin countdown replaces the join button;
		// otherwise the button is enabled again. Either way, the challenger panel is then hidden.
		if(raidData_.rejoin_remain_time - (long)timeStampSpace.TotalSeconds > 0)
		{
			//再参加まで待機時間が経過していない
			rejoinRemainTimeLabel.gameObject.SetActive(true);
			rejoinRemainTime = raidData_.rejoin_remain_time - (long)timeStampSpace.TotalSeconds;
			joinButton_.gameObject.SetActive(false);
		}
		else
		{
			joinButton_.SetState(UIButtonColor.State.Normal, true);
			joinButton_.collider2D.enabled = true;
			joinButton_.gameObject.SetActive(true);
		}

		challengerPanel_.gameObject.SetActive(false);
	}

	//	在籍者を追加していく処理
	private void ResponsRaidRecord( WWW respons )
	{
		APIRaidRecordRes resData = NetworkProcesser.RecvProcess<APIRaidRecordRes>( respons , null , true , true );
		if( resData.result == (int)Define.ResponseResult.SUCCESS )
		{
			//ソートする
			rankPlayerList_ = resData.field;
			// Sorts by score, highest first, because the row order becomes the displayed rank.
			rankPlayerList_.Sort( (a, b) => { return b.score - a.score; } );

			// The reward request is sent only after the ranking list is stored, because its
			// callback reads rankPlayerList_.
			RequestRaidReward();
		}
	}

	//Rankのリストに報酬の処理をする
	private void RequestRaidReward()
	{
		APIRaidRewardReq reqData = new APIRaidRewardReq();
		reqData.level = raidData_.level;
		NetworkProcesser.SendProcess( "raid_reward/" , reqData , ResponsRaidReward , true );
	}

	private void ResponsRaidReward( WWW respons )
	{
		APIRaidRewardRes resData                = NetworkProcesser.RecvProcess<APIRaidRewardRes>( respons , null , true , true );
		if( resData.result == (int)Define.ResponseResult.SUCCESS )
		{
			// rank is incremented inside each InitItem argument, so the first row shows rank 1.
			int rank = 0;
			for(int i = 0 ; i < rankPlayerList_.Count ; i ++)
			{
				GameObject updateInfoItem = NGUITools.AddChild(grid_.gameObject, raidRankItemPrefab_);
				// A player ranked beyond the reward list gets the last reward entry. With no
				// rewards at all, the row is not initialised with a reward.
				if(resData.field.Count > i)
				{
					updateInfoItem.GetComponent<RaidRankPlayerScrollItem>().InitItem( rank = (rank + 1), rankPlayerList_[i], resData.field[i] );
				}
				else if (resData.field.Count > 0)
				{
					updateInfoItem.GetComponent<RaidRankPlayerScrollItem>().InitItem(  rank = (rank + 1), rankPlayerList_[i], resData.field[resData.field.Count-1] );
				}
			}
			
			rank = 0;
			// Reward slots are filled by position, and slots past the end of the reward list reuse
			// its last entry. repositionNow makes the grid lay out the newly added rows.
			foreach(RaidRewardInfoItem item in rewardInfoList)
			{
				if(resData.field.Count > rank)
				{
					item.InitItem(resData.field[rank]);
				}
				else if (resData.field.Count > 0)
				{
					item.InitItem(resData.field[resData.field.Count-1]);
				}

				rank++;
			}
			grid_.repositionNow = true;
		}
	}

	// Cliked Join Button
	public void OnJoinButtonClick()
	{
		// Only a raid whose status is playing, in any letter case, sets the raid battle type and
		// loads the lobby scene.
		if( raidData_.status.ToLower() != "playing" )return;

		Singleton<GlobalSceneDataManager>.Instance.currentBattleType = Define.BattleType.RAID;
		Singleton<SceneManager>.Instance.LoadScene( Define.SceneIndex.BATTLE_LOBBY_SCENE, true, 0.3f );

	}
}
