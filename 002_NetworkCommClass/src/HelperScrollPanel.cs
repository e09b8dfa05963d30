/*
 * Fills the helper list with either sidekick helpers or friends. Each rebuild first clears the
 * selected helper and destroys the old entries. It then adds one entry per helper or friend and
 * schedules a grid reposition 0.1 seconds later. Start opens the sidekick list when the player has
 * no friends and the friend list otherwise.
 */
using UnityEngine;
using System.Collections.Generic;

public class HelperScrollPanel : MonoBehaviour
{
    public GameObject helperItemPrefab_;
    public GameObject friendHelperItemPrefab_;
    public UIGrid uiGrid_;
    public IBattleLobbySelectHelperTeam helperTeamManager_;
    
	// Use this for initialization
	void Start () {
       
        if (0 == Singleton<UserInfoManager>.Instance.GetFriendList().Count)
        {
            // With no friends, the sidekick tab toggle is switched on so the tab state matches the
            // list shown.
            transform.FindChild("SideKickButton").GetComponent<UIToggle>().value = true;
            InitSideKickHelperScrollView();
        }
        else
        {
            InitFriendHelperScrollView();
        }
	}

    // 헬퍼 아이템을 초기화한다.
    private void ClearItem()
    {
        // Destroy is deferred to the end of the frame, so childCount stays fixed while the loop
        // runs.
        for (int i = 0; i < uiGrid_.transform.childCount; ++i)
        {
            Destroy(uiGrid_.GetChild(i).gameObject);
        }
    }

    // 선택한 사이드킥이나 프랜드가 없어지므로 초기화한다.
    private void Reset()
    {
        // Only the help item price is passed to CoinSubtraction, because no helper is selected
        // after the clear.
        helperTeamManager_.SetEmptyHelper();
        Singleton<PropertyManager>.Instance.CoinSubtraction(helperTeamManager_.GetSelectHelpItemPrice());
    }
    
    public void InitSideKickHelperScrollView()
    {
        Reset();
        ClearItem();
        List<HelperInfo> helperlist = Singleton<UserInfoManager>.Instance.GetHelperList();
        for (int i = 0; i < helperlist.Count; ++i)
        {
            GameObject ob = NGUITools.AddChild(uiGrid_.gameObject, helperItemPrefab_);
            ob.GetComponent<HelperScrollItem>().InitHelperItem(helperTeamManager_, helperlist[i], helperlist[i].profile_unit_id_);
        }

        uiGrid_.transform.parent.GetComponent<UIScrollView>().ResetPosition();

        // CancelInvoke drops any reposition still pending from an earlier rebuild; the delay lets
        // the destroyed entries disappear before the grid lays out the new ones.
        this.CancelInvoke();
        this.Invoke("TestInvoke", 0.1f);
    }

    private void TestInvoke()
    {
        uiGrid_.repositionNow = true;
    }

    public void InitFriendHelperScrollView()
    {
        Reset();
        ClearItem();
        uiGrid_.transform.parent.GetComponent<UIScrollView>().ResetPosition();

        ///	친구 리스트를 레벨순으로 소팅한다
		Singleton<UserInfoManager>.Instance.GetFriendList().Sort(delegate(FriendInfo a, FriendInfo b) { return a.level_ - b.level_; });

		///	사용 가능 플레이어 표시	
        foreach (FriendInfo info in Singleton<UserInfoManager>.Instance.GetFriendList())
        {
            // Friends still on cooldown are skipped here and listed after the usable ones, both in
            // ascending level order, so levels 30 and 10 give 10 first.
            if (0 < info.helpRemainSec_)
                continue;
            GameObject ob = NGUITools.AddChild(uiGrid_.gameObject, friendHelperItemPrefab_);
            
            if (info.playerType_ == Define.PlayerType.NPC)
            {
                ob.name = info.friendId_;
            }
            ob.GetComponent<FriendScrollItem>().InitFriendItem(helperTeamManager_, 
                                                               info.friendId_, 
                                                               info.nickname_, 
                                                               info.level_, 
                                                               Singleton<UserInfoManager>.Instance.GetFriendPhoto(info.friendId_));
        }

        ///	이미 사용된 플레이어 표시
		foreach (FriendInfo info in Singleton<UserInfoManager>.Instance.GetFriendList())
		{
			if (false == (0 < info.helpRemainSec_))
				continue;
			Debug.Log (info.friendId_);
			GameObject ob = NGUITools.AddChild(uiGrid_.gameObject, friendHelperItemPrefab_);
			// Remaining seconds become whole minutes by integer division, so 150 seconds shows as
			// 2 minutes.
			ob.GetComponent<FriendScrollItem>().InitFriendItem(helperTeamManager_,  
			                                                   info.friendId_, 
			                                                   info.nickname_, 
			                                                   info.level_,
			                                                   Singleton<UserInfoManager>.Instance.GetFriendPhoto(info.friendId_),
			                                                   info.helpRemainSec_ / 60);
		}

        uiGrid_.transform.parent.GetComponent<UIScrollView>().ResetPosition();

        this.CancelInvoke();
        this.Invoke("TestInvoke", 0.1f);      
    }

    // Update is called once per frame
    void Update()
    {

    }
}
