/*
 * Shows another player who has joined a raid. ShowPanel takes the raid data and parent panel and
 * fills in the name, photo and level, and Update counts the join time down from the raid's
 * timeStamp. When the time runs out, the parent's OnAnotherRaidChallengerTimeEnd is called.
 */
using UnityEngine;

public class RaidChallengerPanel : MonoBehaviour
{
	public UITexture anotherChallengerTexture_;	// 画像
	public UILabel anotherChallengerRemainTimeLabel_;	// お掃除までの残り時間
	public UILabel anotherChallengerNicknameLabel_;	// ニックネーム
	public UILabel anotherChallengerLvLabel_;//レベル表記
	private APIRaidAllRes.Field raidData_;	// 参加したレイドボスの情報
	private float remainTime;	// 残り時間
	private RaidMainPanel parentPanel_;

	// ユーザーが挑戦中～お掃除したら消える、それまで動作をする
    public void ShowPanel(RaidMainPanel parentPanel, APIRaidAllRes.Field raiddata)
    {	
        gameObject.SetActive(true);
		parentPanel_ = parentPanel;
		raidData_ = raiddata;
		// 他のユーザーがレイドに参加している場合はUIで見えるようにする、情報をセットする
		
		System.TimeSpan elapsedTime = System.DateTime.Now - raidData_.timeStamp;
		Debug.Log(raidData_.join_remain_time);
		Debug.Log(elapsedTime.TotalSeconds);
		Debug.Log(elapsedTime);
		// Remaining time is the server value minus the seconds since timeStamp. With
		// join_remain_time 300 and 20 seconds passed, it is 280.
		remainTime = raidData_.join_remain_time - (float)elapsedTime.TotalSeconds;
		
		anotherChallengerNicknameLabel_.text = raidData_.join_player_nickname;
		bool isFriend = false;

		// A friend is matched by nickname, and the photo and level come from the friend list.
		// Otherwise only the profile unit photo is set and the level label is left as it was.
		foreach (FriendInfo friend in Singleton<UserInfoManager>.Instance.GetFriendList()) {
						if (friend.nickname_ == raidData_.join_player_nickname) {
								anotherChallengerTexture_.mainTexture = Singleton<UserInfoManager>.Instance.GetFriendPhoto (friend.friendId_);
								anotherChallengerLvLabel_.text = "Lv." + friend.level_;
								isFriend = true;
						}
				}

		if (!isFriend) {
			anotherChallengerTexture_.mainTexture = UnitPhoto.GetProfilePhoto(raidData_.join_player_profile_unit_id);
		}
    }
	
    void Start()
    {
    }
     
    void Update()
    {
		// 待つのはここでないと動かない
		System.TimeSpan elapsedTime = System.DateTime.Now - raidData_.timeStamp;
		
		// Recomputed from the wall clock each frame rather than accumulated, so the display
		// follows real elapsed time.
		remainTime = raidData_.join_remain_time - (float)elapsedTime.TotalSeconds;
		remainTime -= Time.deltaTime;
		// While the computed time stays below zero, the parent is notified on each Update call.
		// The clamped 0 still passes the check below, so the label shows 0分0秒.
		if (remainTime < 0)
		{
			remainTime = 0;
			parentPanel_.OnAnotherRaidChallengerTimeEnd();
		}

		// 待っている時間を><表記になるように時間を調整
		if (remainTime >= 0)
		{
				// Whole minutes and leftover seconds; 280 seconds shows 4分40秒.
				anotherChallengerRemainTimeLabel_.text = string.Format("{0}分",(int)(remainTime / 60)) +
			                                string.Format("{0}秒",(int)(remainTime % 60));
		}
	}
}
