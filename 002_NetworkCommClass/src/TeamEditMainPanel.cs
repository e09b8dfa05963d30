/*
 * Runs the team-edit screen. It builds a paged grid with one TeamEditPlayerTeamItem per saved
 * team, plus locked placeholder teams up to five in total. Update watches which page is centered
 * and, on each change, syncs the inventory panel, the group toggle buttons, the unlock button and
 * the selected team index in UserInfoManager. To save, the panel gathers changed teams among the
 * unlocked ones, writes them into UserInfoManager and sends them to the server one at a time. It
 * then sends the leader as the profile unit and afterwards runs a save callback or returns to the
 * previous scene. bConnectServer blocks a second save while requests are in flight.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Attr = Consts.UnitAttribute.Types;
using Message;
using LORVEFEN.Crypt;

public class TeamEditMainPanel : MonoBehaviour {

    public UIGrid teamGrid;
    
    private UICenterOnChild teamCenterGrid;
    public TeamEditPlayerTeamItem teamEditPlayerTeamPrefab;

    /// <summary>
    /// The team item that Update last saw centered. It stays null until the first change is seen,
    /// and the getters return null until then.
    /// </summary>
    private GameObject centerObejct;
    private bool bSettingComplete;
    /// <summary>
    /// Set when the first edit request is sent and cleared only after a successful profile-unit
    /// response.
    /// </summary>
    private bool bConnectServer;

    public GameObject teamEditButton;
    public GameObject unlockButton;

    /// <summary>
    /// Teams still to be sent. RequestTeamEdit sends the first entry and removes it, and each
    /// successful response sends the next.
    /// </summary>
    List<PlayerTeamData> changedTeamList = new List<PlayerTeamData>();

    private TeamSaveCallBack teamSaveCallback;

    public UIGrid groupSelectButtonGrid;

    /// <summary>
    /// Tells ResponseProfileUnitId to load the previous scene after the save ends. Only
    /// TeamSaveAndGotoLobby sets it.
    /// </summary>
    private bool bSendCompeteThenLobby;

    IEnumerator Start()
    {
        teamCenterGrid = teamGrid.GetComponent<UICenterOnChild>();
        List<int> inventoryUnitIdList = new List<int>();
        foreach (PlayerUnitData data in Singleton<UserInfoManager>.Instance.GetAllUnitList().Values)
        {
            inventoryUnitIdList.Add(data.UnitId);
        }
        // All owned unit IDs are handed to the texture cache before the grid is built, and
        // duplicate kinds are passed as they are.
        Singleton<CustomTextureCacheManager>.Instance.CacheUnitProfileRoundCorner(inventoryUnitIdList);

        // Polls every 0.1 s until UnitInfoManager reports it is ready, since the team items need
        // unit info.
        while (!WaitForDataLoad())
        {
            yield return new WaitForSeconds(0.1f);
        }
        
        Debug.Log(" setting start");
        TeamScrollViewSetting();
        bSettingComplete = true;

        unlockButton.SetActive(false);
    }

    /// <summary>
    /// Passes the team that TeamSettingPanel has edited to the centered team item, so only the page
    /// on screen is updated.
    /// </summary>
    public void OnCallbackByTeamSettingPanel(List<PlayerUnitData> teamunitlist, int leaderslotindex)
    {
        // 솔찍히 TeamEditPlayerTeamItem 이건 너무 수정이 힘드니까 편성리스트는 굳이 TeamEditPlayerTeamItem 을 경유하지 않고 TeamSettingPanel 에서 바로 정보를 가져가게 하자
        // profile 은 TeamEditPlayerTeamItem 을 경유하게하고
        if (centerObejct == null)
        {
            return;
        }

        {
            centerObejct.GetComponent<TeamEditPlayerTeamItem>().UpdateTeam(teamunitlist, leaderslotindex);
        }
    }

    public void OnGroupSelectButtonClick(GameObject ob)
    {
        int selectIndex = 0;
        // Button names are read as one-based group numbers, so button "3" centers grid child 2.
        int.TryParse(ob.name, out selectIndex);
        SetGroupToggle(ob);
        teamCenterGrid.CenterOn(teamCenterGrid.transform.GetChild(selectIndex - 1));
    }

    private void SetGroupToggle(GameObject ob)
    {
        if (ob == null)
        {
            return;
        }

        for (int i = 0; i < groupSelectButtonGrid.transform.childCount; i++)
        {
            if (ob == groupSelectButtonGrid.transform.GetChild(i).gameObject)
            {
                groupSelectButtonGrid.transform.GetChild(i).GetComponent<TeamEditGroupSelectButton>().SetEnable(true);
            }
            else
            {
                groupSelectButtonGrid.transform.GetChild(i).GetComponent<TeamEditGroupSelectButton>().SetEnable(false);
            }
        }
    }

    /// <summary>
    /// The index is taken as a zero-based button position, and it is matched against the centered
    /// team's teamIndex.
    /// </summary>
    private void SetGroupToggle(int index)
    {
        for (int i = 0; i < groupSelectButtonGrid.transform.childCount; i++)
        {
            if (index == i )
            {
                groupSelectButtonGrid.transform.GetChild(i).GetComponent<TeamEditGroupSelectButton>().SetEnable(true);
            }
            else
            {
                groupSelectButtonGrid.transform.GetChild(i).GetComponent<TeamEditGroupSelectButton>().SetEnable(false);
            }
        }
    }

    public List<PlayerUnitData> GetCurrentTeamUnitList()
    {
        if (centerObejct == null)
        {
            return null;
        }

        {
            return centerObejct.GetComponent<TeamEditPlayerTeamItem>().GetCurrentUnitList();
        }
    }

    private void TeamScrollViewSetting()
    {
        //여기선 UserInfoManager.instance.myTeamList를 사용한다.
        for (int i = 0; i < Singleton<UserInfoManager>.Instance.GetMyTeamCount(); i++)
        {
            GameObject teamedititemtemp = Instantiate(teamEditPlayerTeamPrefab.gameObject) as GameObject;

            teamedititemtemp.GetComponent<TeamEditPlayerTeamItem>().InitPlayerTeam(i, Singleton<UserInfoManager>.Instance.GetMyTeam(i), true);
            teamedititemtemp.transform.parent = teamGrid.transform;
            teamedititemtemp.transform.localScale = Vector3.one;
            teamedititemtemp.transform.localPosition = Vector3.zero;
        }
        // Capacity is the number of real saved teams, counted before placeholders are added. With
        // 2 teams, capacity is 2 and CreateTeam runs three times, giving locked pages 2, 3 and 4.
        Singleton<UserInfoManager>.Instance.TeamCapacity = Singleton<UserInfoManager>.Instance.GetMyTeamCount();
        for (int i = Singleton<UserInfoManager>.Instance.GetMyTeamCount(); i < 5; i++)
        {
            CreateTeam();
        }


        teamGrid.repositionNow = true;

        // Centering is switched off while the view jumps to the equipped team and switched back on
        // 0.05 s later, so the snap lands on that page. Team index 2 with cellWidth 600 moves the
        // view 1200 units left.
        teamCenterGrid.enabled = false;
        Debug.Log(Singleton<UserInfoManager>.Instance.currentEquipTeamIndex);
        int currentequipteamindex = Singleton<UserInfoManager>.Instance.currentEquipTeamIndex;
        if (currentequipteamindex < 0)
        {
            currentequipteamindex = 0;
        }
        teamGrid.transform.parent.GetComponent<UIScrollView>().MoveRelative(Vector3.left * teamGrid.cellWidth * currentequipteamindex);
        Invoke("InvokeEnableCenterGrid", 0.05f);
    }

    private void InvokeEnableCenterGrid()
    {
        teamCenterGrid.enabled = true;
        SetGroupToggle(teamCenterGrid.centeredObject);
    }

    private bool WaitForDataLoad()
    {
        if (Singleton<UnitInfoManager>.Instance.IsSettingComplete() == false)
        {
            return false;
        }
        return true;
    }

    public TeamEditPlayerTeamItem GetCurrentSelectTeamItem()
    {
        if (centerObejct == null)
        {
            return null;
        }
        return centerObejct.GetComponent<TeamEditPlayerTeamItem>();
    }

    void Update()
    {
        // Nothing runs until Start has built the grid.
        if (bSettingComplete == false)
        {
            return;
        }

        if (centerObejct != teamCenterGrid.centeredObject
            && teamCenterGrid.centeredObject != null)
        {
            TeamEditPlayerTeamItem item = teamCenterGrid.centeredObject.GetComponent<TeamEditPlayerTeamItem>();
            // The team index is saved only when an earlier page existed, the page is within
            // capacity and it holds at least one unit. The first centering and empty or locked
            // teams never change the selected team.
            if (centerObejct != null && item.teamIndex < Singleton<UserInfoManager>.Instance.TeamCapacity )
            {
                int teamcount = 0;
                foreach (PlayerUnitData data in item.GetCurrentUnitList())
                {
                    if (data != null)
                        teamcount++;
                }

                if (teamcount > 0)
                {
                    Debug.Log("team select number : " + item.teamIndex);
                    Singleton<UserInfoManager>.Instance.SetMyTeamIndex(item.teamIndex);
                }
            }

            SetGroupToggle(item.teamIndex);

            Singleton<TeamEditSceneManager>.Instance.teamSettingPanel.InventoryPanelSetting(
                                                        item.GetTeamData(),
                                                        new TeamSettingPanel.OnTeamSettingComplete(OnCallbackByTeamSettingPanel),
                                                        null);

            centerObejct = teamCenterGrid.centeredObject;
            List<long> teamunitlistbyid = item.GetTeamUnitListByUniqueID();

            // The page at index TeamCapacity is the next team to buy, so the unlock button is
            // active there. Pages beyond it show the button greyed out with its collider off.
            // Unlocked pages show the edit button instead.
            if (Singleton<UserInfoManager>.Instance.TeamCapacity < 5
                && centerObejct.transform == teamCenterGrid.transform.GetChild(Singleton<UserInfoManager>.Instance.TeamCapacity))
            {
                unlockButton.SetActive(true);
                teamEditButton.SetActive(false);
                unlockButton.collider2D.enabled = true;
                unlockButton.GetComponent<UISprite>().color = Color.white;
                unlockButton.transform.FindChild("priceLabel").GetComponent<UILabel>().text = string.Format("{0:N0}", ScCommValuse.newTeamPrice_);
            }
            // 겜 중에 시간을두고 돈을 소비가능하게 되었기 때문에 추가!!!
            else if (centerObejct.GetComponent<TeamEditPlayerTeamItem>().teamIndex > Singleton<UserInfoManager>.Instance.TeamCapacity)
            {
                unlockButton.SetActive(true);
                teamEditButton.SetActive(false);
                unlockButton.transform.FindChild("priceLabel").GetComponent<UILabel>().text = string.Format("{0:N0}", ScCommValuse.newTeamPrice_);
                unlockButton.GetComponent<UISprite>().color = Color.gray;
                unlockButton.collider2D.enabled = false;
            }
            else
            {
                unlockButton.SetActive(false);
                teamEditButton.SetActive(true);
            }
        }
    }
    
    /// <summary>
    /// Turns off the box colliders on the team pages while an inventory unit is dragged, and
    /// ResetInventoryUnitDragMode turns them back on.
    /// </summary>
    public void InventoryUnitDragMode()
    {
        for (int i = 0; i < teamGrid.transform.childCount; i++)
        {
            BoxCollider col = teamGrid.GetChild(i).GetComponent<BoxCollider>();
            if (col != null)
            {
                col.enabled = false;
            }
        }
    }

    public void ResetInventoryUnitDragMode()
    {
        for (int i = 0; i < teamGrid.transform.childCount; i++)
        {
            BoxCollider col = teamGrid.GetChild(i).GetComponent<BoxCollider>();
            if (col != null)
            {
                col.enabled = true;
            }
        }
    }

    // TeamEditMainPanel.CreateTeam에서는   Create를 클릭했을 때 콜백하여 생성해준다.
    // 그러나 실제 생성한 것을 DB에 생성하지 않으면 PlayerTeamData는 없기때문에 null 로 인식될 수 있다.
    // 이를 차단하기 위하여 UserInfoManager.Instance.GetMyTeamCount();을 한 개씩 올려주었다. 그리고 실제 생성하기 전에 이를 Storage에 보관한다.
    public void CreateTeam()
    {
        GameObject teamedititemtemp = Instantiate(teamEditPlayerTeamPrefab.gameObject) as GameObject;

        PlayerTeamData playerTeamData = new PlayerTeamData();
        // The ID is one above the team count read before AddMyTeam. With 2 teams stored, the new
        // team gets teamId 3 and grid index 2, which is the count after adding minus one.
        playerTeamData.teamId = Singleton<UserInfoManager>.Instance.GetMyTeamCount() +1;
        
        Singleton<UserInfoManager>.Instance.AddMyTeam(playerTeamData);

        TeamEditPlayerTeamItem script = teamedititemtemp.GetComponent<TeamEditPlayerTeamItem>();
        script.InitPlayerTeam(Singleton<UserInfoManager>.Instance.GetMyTeamCount() - 1, playerTeamData, true);
        script.LockTeam();

        teamedititemtemp.transform.parent = teamGrid.transform;
        teamedititemtemp.transform.localScale = Vector3.one;
        teamedititemtemp.transform.localPosition = Vector3.zero;
        teamGrid.repositionNow = true;
    }

    /// <summary>
    /// Removes the team data of the locked placeholder pages, children TeamCapacity through 4, from
    /// UserInfoManager. The grid must therefore hold five children. The pages themselves stay in
    /// the grid.
    /// </summary>
    private void ClearTempCreateTeam()
    {
        for (int i = Singleton<UserInfoManager>.Instance.TeamCapacity; i < 5; i++)
        {
            TeamEditPlayerTeamItem item = teamCenterGrid.transform.GetChild(i).GetComponent<TeamEditPlayerTeamItem>();
            Singleton<UserInfoManager>.Instance.RemoveMyTeam(item.GetTeamData());
        }
    }

    // 팀편성화면을 탈출 할 떄 자신이 팀을 수정했다면 수정 내용을 서버로 보내야 한다.
    public void TeamSaveAndGotoLobby()
    {
        if (bConnectServer)
        {
            return;
        }

        if (teamCenterGrid.centeredObject == null)
        {
            return;
        }

        TeamEditPlayerTeamItem item = teamCenterGrid.centeredObject.GetComponent<TeamEditPlayerTeamItem>();

        if (item == null)
        {
            return;
        }


        // 중앙으로 맞춰진 팀과 가장 첫칸에 있는 자신의 첫 팀 인덱스를 일치시킴
        if (item.teamIndex >= Singleton<UserInfoManager>.Instance.TeamCapacity)
        {
            ClearTempCreateTeam();
        }
        else if (item.GetTeamUnitCount() <= 0)
        {
            Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "グループを編成してね", null, Dialog.Option.NONE);
            return;
        }
        else
        {
            Singleton<UserInfoManager>.Instance.SetMyTeamIndex(item.teamIndex);
            ClearTempCreateTeam();
        }

        // Only pages below TeamCapacity are checked, since placeholders are never saved from here.
        for (int i = 0; i < Singleton<UserInfoManager>.Instance.TeamCapacity; i++)
        {
            // GetTeamChanged        서버에 보낼 플래그
            // game gird에 저장됨. 싱글톤 데이터에 변경 상태를 보낸다.
            TeamEditPlayerTeamItem teamItem = teamGrid.GetChild(i).GetComponent<TeamEditPlayerTeamItem>();
            if (teamItem != null && teamItem.IsTeamChanged())
            {
                // teamIndex도 teamdata에 들어가 있어야 한다.
                changedTeamList.Add(teamItem.GetTeamData());
            }
        }

        Debug.Log("change team list " + changedTeamList.Count);
        if (changedTeamList.Count > 0)
        {
            for (int i = 0; i < Singleton<UserInfoManager>.Instance.TeamCapacity; i++)
            {
                TeamEditPlayerTeamItem teamItem = teamGrid.GetChild(i).GetComponent<TeamEditPlayerTeamItem>();
                if (teamItem != null)
                {
                    // 바뀐 팀일 경우에만 저장한다.
                    if (teamItem.IsTeamChanged())
                    {
                        teamItem.ApplyChangedTeamData();
                        Singleton<UserInfoManager>.Instance.SetMyTeam(i, teamItem.GetTeamData());
                    }
                }
            }

            // 추가하ㅕㅅ을 때는 리더 프로필을 갱신해준다.
            Singleton<UserInfoManager>.Instance.ProfileUnitId = Singleton<UserInfoManager>.Instance.GetMyTeam().GetLeaderUnitID();

			RequestTeamEdit();
        }
        else
        {
            // With nothing changed, the previous scene loads at once and no request is sent.
            Singleton<SceneManager>.Instance.LoadScene((Define.SceneIndex)Singleton<GlobalSceneDataManager>.Instance.GetPreviousSceneLevel(), true, 0.3f, 0.0f);
        }

        bSendCompeteThenLobby = true;

    }

    /// <summary>
    /// Works like TeamSaveAndGotoLobby without choosing a team or leaving the scene. The callback
    /// is kept until the profile-unit response, or called at once when no team changed.
    /// </summary>
    public void ForceTeamSave( TeamSaveCallBack callback = null)
    {
        if (bConnectServer)
        {
            return;
        }

        ClearTempCreateTeam();
        teamSaveCallback = callback;
        for (int i = 0; i < Singleton<UserInfoManager>.Instance.TeamCapacity; i++)
        {
            // GetTeamChanged        서버에 보낼 플래그
            // game gird에 저장됨. 싱글톤 데이터에 변경 상태를 보낸다.
            TeamEditPlayerTeamItem teamItem = teamGrid.GetChild(i).GetComponent<TeamEditPlayerTeamItem>();
            if (teamItem != null && teamItem.IsTeamChanged())
            {
                // teamIndex도 teamdata에 들어가 있어야 한다.
                changedTeamList.Add(teamItem.GetTeamData());
            }
        }
        if (changedTeamList.Count > 0)
        {
            for (int i = 0; i < Singleton<UserInfoManager>.Instance.TeamCapacity; i++)
            {
                TeamEditPlayerTeamItem teamItem = teamGrid.GetChild(i).GetComponent<TeamEditPlayerTeamItem>();
                if (teamItem != null)
                {
                    // 바뀐 팀일 경우에만 저장한다.
                    if (teamItem.IsTeamChanged())
                    {
                        teamItem.ApplyChangedTeamData();
                        Singleton<UserInfoManager>.Instance.SetMyTeam(i, teamItem.GetTeamData());
                    }
                }
            }

            RequestTeamEdit();
        }
        else if( teamSaveCallback != null)
        {
            // 인사이드만 참조하기 때문에 여기서 순환참조 문제는 없을것.
            teamSaveCallback = null;
            callback();
        }
    }

    public void OnClickUnlockTeamCapacity()
    {
        // Compares TotalCoin with the price for a new team slot. Too few coins offers the coin
        // shop instead.
        if (Singleton<UserInfoManager>.Instance.TotalCoin < ScCommValuse.newTeamPrice_)
        {

            Singleton<DialogManager>.Instance.AddDialog("DefaultYesNo", "コインが足りないゾ。コインの交換をする?", CallbackCoinPanel, Dialog.Option.BLACK_MASK);
        }
        else
        {
            Singleton<DialogManager>.Instance.AddDialog("DefaultYesNo", "グループのスロットを解放する？", UnlockDialogCallback, Dialog.Option.BLACK_MASK);
        }
    }

    void CallbackCoinPanel(string buttonId)
    {
        if (buttonId == "Yes")
        {
            ShopDlg dlg = Singleton<DialogManager>.Instance.GetDialog<ShopDlg>("ShopDlg");
            if (dlg == null)
            {
                dlg = Singleton<DialogManager>.Instance.AddDialog<ShopDlg>("ShopDlg", null, null, Dialog.Option.BLACK_MASK);
            }

            dlg.OpenTab(ShopDlg.Tab.COIN);
        }
    }

    private void UnlockDialogCallback(string buttonName)
    {
        if (buttonName == "Yes")
        {
            // capacity 숫자 다음게 registered temporary 팀
            TeamEditPlayerTeamItem teamitem = teamCenterGrid.transform.GetChild(Singleton<UserInfoManager>.Instance.TeamCapacity).GetComponent<TeamEditPlayerTeamItem>();
            teamitem.UnLockTeam();
            PlayerTeamData data = teamitem.GetTeamData();
            changedTeamList.Add(data);

            RequestTeamEdit();

            unlockButton.SetActive(false);
            teamEditButton.SetActive(true);
            Singleton<UserInfoManager>.Instance.TeamCapacity++;

            Debug.Log("team capacity : " + Singleton<UserInfoManager>.Instance.TeamCapacity);
        }
    }

    void RequestTeamEdit()
    {
        if (changedTeamList.Count <= 0)
        {
            CLog.Log("error. changedTeamList count 0", CLog.LEVEL.ERROR);
            return;
        }

        bConnectServer = true;

        APIPlayerTeamEditReq req = new APIPlayerTeamEditReq();
        // Each request carries one team: five slot values from myTeamUnitListByUniqueId, so that
        // list needs at least five entries. The leader slot is GetLeaderSlot's value plus one, so
        // 0 is sent as 1.
        req.team_id = changedTeamList[0].teamId;

        req.slot1 = changedTeamList[0].myTeamUnitListByUniqueId[0];
        req.slot2 = changedTeamList[0].myTeamUnitListByUniqueId[1];
        req.slot3 = changedTeamList[0].myTeamUnitListByUniqueId[2];
        req.slot4 = changedTeamList[0].myTeamUnitListByUniqueId[3];
        req.slot5 = changedTeamList[0].myTeamUnitListByUniqueId[4];
        req.leader_slot = changedTeamList[0].GetLeaderSlot(true) + 1;
        Debug.Log(req.leader_slot);
        NetworkProcesser.SendProcess("player_team_edit/", req, ResponseTeamEdit, false);

        // The entry is removed after SendProcess is called, so the next response moves on to the
        // following team.
        changedTeamList.RemoveAt(0);
    }

   private void ResponseTeamEdit(WWW respons)
    {
        APIPlayerTeamEditRes res = NetworkProcesser.RecvProcess<APIPlayerTeamEditRes>(respons, null, true, true);
        // A result of 0 counts as success. The coin balances are then taken from the first field
        // entry, and the next queued team is sent until the queue is empty.
        if (res.result == 0)
        {
            if (res.field != null)
            {
                Singleton<UserInfoManager>.Instance.Coin = res.field[0].coin;
                Singleton<UserInfoManager>.Instance.FreeCoin = res.field[0].coin_free;
            }

            if (changedTeamList.Count > 0)
            {
                RequestTeamEdit();
            }
            else
            {
                // profile unit edit
                APIPlayerProfileUnitIdReq req = new APIPlayerProfileUnitIdReq();
                // Sent once, after the last team, with the leader of the currently selected team.
                req.profile_unit_id = Singleton<UserInfoManager>.Instance.GetMyTeam().GetLeaderUnitID();

                NetworkProcesser.SendProcess("player_profile_unit_id/", req, ResponseProfileUnitId, false);
            }

        }
   }

   private void ResponseProfileUnitId(WWW respons)
   {
        APIPlayerProfileUnitIdRes res = NetworkProcesser.RecvProcess<APIPlayerProfileUnitIdRes>(respons, null, true, true);
        if (res.result == 0)
        {
            bConnectServer = false;
            // The save callback runs once, when the whole save has ended.
            TeamSaveCallBack callback = teamSaveCallback;
            // The field is cleared before the call, so a callback that starts another save can set
            // a new callback without having it erased.
            teamSaveCallback = null;
            if (callback != null)
            {
                callback();
            }
            if (bSendCompeteThenLobby)
            {
                Singleton<SceneManager>.Instance.LoadScene((Define.SceneIndex)Singleton<GlobalSceneDataManager>.Instance.GetPreviousSceneLevel(), true, 0.3f, 0.0f);
            }
        }
   }

   /// <summary>
   /// Callback with no arguments, called once a forced save has finished.
   /// </summary>
   public delegate void TeamSaveCallBack();
}
