/*
 * One row of the raid list. InitItem sets the boss HP bar, labels, icon and finder, and picks
 * buttons and marks by status. A "playing" raid shows the challenge button and a running
 * countdown. Any other status greys the icon, shows the lock, the result button and a clear or
 * time-over mark, and hides the time labels. Update counts the remaining time down each frame, and
 * both button handlers store the raid in GlobalSceneDataManager before loading a scene.
 */
using UnityEngine;

public class RaidListPopupItem : MonoBehaviour
{
	
	private APIRaidAllRes.Field raidData_;
	public UISlider raidbossHpguagebar_;				// ゲージバー
	public UILabel remainTime_;							// 残り時間ラベル./
	public CharacterIconHelper iconHelper_;				// レイドボスのアイコン
	public UISprite[] spriteList_;						// スプライトバー
	public GameObject lockObject_;						// 背景アイコン

	public UILabel raidBossNameLabel_;
	// 残りHP x/y 表記
	public UILabel raidBossHpLabel_;
	
	// raid倒し中の人のレベルと名前と画像
	public UILabel raidBossLevelLabel_;
	public UILabel discoverNameLabel_;
	public UILabel discoverLevelLabel_;
	
	public CharacterIconHelper discoverTexture_;
	
	public GameObject markTimeOver_;	// 撃破失敗マーク
	public GameObject markBossClear_;	// 撃破成功
	public GameObject challengeButton;
	public GameObject resultButton;
	public GameObject challengeBackground;
	
	public GameObject gameoverBackground;


	/// <summary>
	/// Seconds left in the raid, measured from the timeStamp the list panel sets just before
	/// InitItem. It stays 0 for finished raids, so the first Update hides the time labels.
	/// </summary>
	private float raidRemainTime;

	public GameObject staticTimeLabel;

	public void InitItem(APIRaidAllRes.Field field)
	{

		raidData_ = field;

		// HP ratio for the bar; raid_hp 250 of raid_max_hp 1000 gives 0.25.
		raidbossHpguagebar_.value = (float)raidData_.raid_hp / (float)raidData_.raid_max_hp;
		
		// All marks, backgrounds and buttons are hidden first, so only the ones the status branch
		// enables are shown.
		markTimeOver_.SetActive(false);
		markBossClear_.SetActive(false);
		gameoverBackground.SetActive(false);
		challengeBackground.SetActive(false);
		challengeButton.SetActive(false);
		resultButton.SetActive(false);

		iconHelper_.SetBodyTexture(raidData_.boss_id);
		lockObject_.SetActive(false);
		
		// Status is compared case-insensitively, and anything other than "playing" counts as
		// finished. A status other than "succeed" or "failed" shows no mark.
		if(raidData_.status.ToLower() != "playing")
		{
			// 挑戦できない（終了していたら出撃をできなくさせる）
			remainTime_.text = "00:00";

			((UITexture)iconHelper_.GetComponent<UITexture>()).color = Color.gray;
			
			lockObject_.SetActive(true);
			
			// succeed or failed
			if(raidData_.status.ToLower() == "succeed")		// 討伐成功
			{
				markBossClear_.SetActive(true);
			}
			else if(raidData_.status.ToLower() == "failed")			// ボス逃げた
			{
				markTimeOver_.SetActive(true);
			}

			resultButton.SetActive(true);

			gameoverBackground.SetActive(true);
			
			staticTimeLabel.SetActive(false);

			remainTime_.gameObject.SetActive(false);

		}
		else
		{
			
			// Both branches show the challenge button and start the countdown; they differ only in
			// whether a player has joined (a non-empty join_player_nickname).
			if(raidData_.join_player_nickname == null || raidData_.join_player_nickname == string.Empty)
			{
				// 挑戦できる
				int hourTemp = (int)raidData_.remain_time/(60*60);
				// remain_time 3725 prints 1時間02分05秒.
				remainTime_.text = string.Format("{0}時間{1:D2}分{2:D2}秒", hourTemp,(int)(raidData_.remain_time%3600)/60, (int)(raidData_.remain_time%60));


				System.TimeSpan elapsedTime = System.DateTime.Now - raidData_.timeStamp;
				raidRemainTime = raidData_.remain_time - (float)elapsedTime.TotalSeconds;

				challengeButton.SetActive(true);
				challengeBackground.SetActive(true);


			}
			else	//　誰かが挑戦中
			{
				challengeButton.SetActive(true);
				challengeBackground.SetActive(true);

				int hourTemp = (int)raidData_.remain_time/(60*60);
				remainTime_.text = string.Format("{0}時間{1:D2}分{2:D2}秒", hourTemp,(int)(raidData_.remain_time%3600)/60, (int)(raidData_.remain_time%60));


				System.TimeSpan elapsedTime = System.DateTime.Now - raidData_.timeStamp;
				raidRemainTime = raidData_.remain_time - (float)elapsedTime.TotalSeconds;
			}
			
		}
		raidBossLevelLabel_.text = "Lv." + raidData_.level;
		raidBossNameLabel_.text = Singleton<UnitInfoManager>.Instance.GetUnitInfo(raidData_.boss_id).name;
		raidBossHpLabel_.text = string.Format("{0}/{1}", raidData_.raid_hp, raidData_.raid_max_hp);

		// Percentage with one decimal; 0.25 shows 25.0%.
		raidbossHpguagebar_.transform.FindChild("Label").GetComponent<UILabel>().text = string.Format("{0:N1}%", raidbossHpguagebar_.value * 100);

		// The finder is looked up among friends first, then compared with the local player. If
		// neither matches, the finder labels keep their prefab content.
		FriendInfo friend = Singleton<UserInfoManager>.Instance.GetFriendInfo(raidData_.finder_player_id);
		if (friend != null)
		{
			discoverNameLabel_.text = friend.nickname_;
			discoverTexture_.SetProfileTexture(friend.profileUnitId_);
			discoverLevelLabel_.text = "Lv." + friend.level_;
		}
		else if (raidData_.finder_player_id == Singleton<UserInfoManager>.Instance.PlayerId)
		{
			discoverNameLabel_.text = Singleton<UserInfoManager>.Instance.Nickname;
			discoverTexture_.SetProfileTexture(Singleton<UserInfoManager>.Instance.ProfileUnitId);
			discoverLevelLabel_.text = "Lv." + Singleton<UserInfoManager>.Instance.Level;
		}
				
	}

	private void InvokeRaidbossTextureSetting()
	{
		UITexture temp = iconHelper_.GetComponent<UITexture>();
	}


	void Start() {
	}
	
	void Update ()
	{
		raidRemainTime -= Time.deltaTime;
		
		if(raidRemainTime < 0.0f)
		{
			raidRemainTime = 0;
			
			remainTime_.gameObject.SetActive(false);
			staticTimeLabel.SetActive(false);

		}

		if(raidRemainTime >= 0)
		{
			// 待っている時間を><表記になるように時間を調整
			int hourTemp = (int)raidRemainTime/(60*60);
			// The time is cast to an integer first, then split into hours, minutes within the hour
			// and seconds; 125.7 seconds gives 0時間02分05秒.
			remainTime_.text = string.Format("{0}時間{1:D2}分{2:D2}秒", hourTemp,(int)((int)raidRemainTime%3600)/60, (int)((int)raidRemainTime%60));
			
		}
	}
	
	public void OnJoinButtonClick()
	{
		GlobalSceneDataManager.Instance.raidInfoData = raidData_;
		// Unlike the detail button, this also sets the battle type to RAID and loads the battle
		// lobby scene instead of the raid scene.
		GlobalSceneDataManager.Instance.currentBattleType = Define.BattleType.RAID;

		// 遷移
		Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.BATTLE_LOBBY_SCENE, true, 0.3f, 0f);
		Singleton<DialogManager>.Instance.CloseAll(false);
	}
	
	public void OnRaidDetailButtonClick()
	{

		// グローバルにタップしたボスの情報格納
		GlobalSceneDataManager.Instance.raidInfoData = raidData_;
		
		// 遷移
		Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.RAID_SCENE, true, 0.3f, 0f);
		Singleton<DialogManager>.Instance.CloseAll(false);
	}
}
