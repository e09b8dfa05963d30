/*
 * Shows the player's teams in a centered scroll grid and lets them edit the centered one. Start
 * builds one item per team and scrolls to the equipped team. Update reloads the edit panel
 * whenever a different item is centered. The edit panel's callback updates that item and sends the
 * lineup to the server, whose reply refreshes the coin counts.
 */
using UnityEngine;

public class BattleTeamSelectPanel : MonoBehaviour {
    public UICenterOnChild cengerGrid_;
	public GameObject teamprefab;
    private GameObject centerObejct;
    private TeamSettingPanel teamSettingPanel_;
	public  GameObject teamSettingPanelPrefab_;

	// Use this for initialization
	void Start () {
        Debug.Log(Singleton<UserInfoManager>.Instance.currentEquipTeamIndex);
		for(int i = 0; i < Singleton<UserInfoManager>.Instance.GetMyTeamCount(); ++i)
        {
            GameObject ob = Instantiate(teamprefab) as GameObject;

            if (i == Singleton<UserInfoManager>.Instance.currentEquipTeamIndex)
            {
                centerObejct = ob;
            }
            ob.GetComponent<LobbyPlayerTeamItem>().InitPlayerTeam(i, Singleton<UserInfoManager>.Instance.GetMyTeam(i), false);
            ob.transform.parent = cengerGrid_.transform;
            ob.transform.localScale = Vector3.one;
            ob.transform.localPosition = Vector3.zero;
        }

        UIGrid ut = cengerGrid_.GetComponent<UIGrid>();
        ut.repositionNow = true;
        int index = Singleton<UserInfoManager>.Instance.currentEquipTeamIndex;
        if (index < 0)
            index = 0;
        Debug.Log(index);
        // Scrolls left one cell width per team index, so index 2 with a cell width of 300 moves
        // 600 units; a negative index is clamped to 0 first.
        ut.transform.parent.GetComponent<UIScrollView>().MoveRelative(Vector3.left * ut.cellWidth * index);


	}

	// Update is called once per frame
	void Update () {
        // Runs only when the grid's centered item changes; the edit panel is refreshed only if
        // OpenTeamEdit has already created it.
        if (centerObejct != cengerGrid_.centeredObject)
        {
            centerObejct = cengerGrid_.centeredObject;
            if (null != centerObejct && null != teamSettingPanel_)
            {
                LobbyPlayerTeamItem item = centerObejct.GetComponent<LobbyPlayerTeamItem>();
                teamSettingPanel_.InventoryPanelSetting(item.GetTeamData(), this.OnCallbackByTeamSettingPanel, null);
            }
        }
	}

	public void OnCallbackByTeamSettingPanel(System.Collections.Generic.List<PlayerUnitData> teamunitlist, int slotindex)
	{
        // Nothing is centered, so there is no team to update or send.
        if (null == centerObejct)
            return;
        LobbyPlayerTeamItem ob = centerObejct.GetComponent<LobbyPlayerTeamItem> ();
        ob.UpdateTeam(teamunitlist, slotindex);
        RequestTeamEdit(ob.GetTeamData());
	}

    /// <summary>팀 편성을 바뀔때마다 서버에 갱신 요청</summary>
    private void RequestTeamEdit(PlayerTeamData teamdata)
    {
        APIPlayerTeamEditReq req = new APIPlayerTeamEditReq();
        req.team_id = teamdata.teamId;
        // Reads slots 0 through 4, so the team's unit id list must hold at least five entries.
        req.slot1 = teamdata.myTeamUnitListByUniqueId[0];
        req.slot2 = teamdata.myTeamUnitListByUniqueId[1];
        req.slot3 = teamdata.myTeamUnitListByUniqueId[2];
        req.slot4 = teamdata.myTeamUnitListByUniqueId[3];
        req.slot5 = teamdata.myTeamUnitListByUniqueId[4];
        // Shifts the slot from GetLeaderSlot by one, so slot 0 is sent as 1.
        req.leader_slot = teamdata.GetLeaderSlot(true) + 1;

        NetworkProcesser.SendProcess("player_team_edit/", req, ResponseTeamEdit);
    }


    /// <summary>팀 편성에 대한 응답 후 처리</summary>
    private void ResponseTeamEdit(WWW respons)
    {
        APIPlayerTeamEditRes res = NetworkProcesser.RecvProcess<APIPlayerTeamEditRes>(respons);
        // Coin counts are taken from the first field entry only on a zero result; any other result
        // is ignored here.
        if (res.result == 0)
        {
            if (null != res.field)
            {
                Singleton<UserInfoManager>.Instance.Coin = res.field[0].coin;
                Singleton<UserInfoManager>.Instance.FreeCoin = res.field[0].coin_free;
            }

            CLog.Log("ResponseTeamEdit Success", CLog.LEVEL.NORMAL);
        }
    }

    /// <summary>그룹 선택 버튼에 대한 콜백 함수</summary>
    ///<param name="ob">이름에 그룹 인덱스가 적힌 버튼 오브젝트</param>
    public void OnGroupSelectButton(GameObject ob)
    {
        int index = 1;
        // The button name must be the one-based group number, so a button named 3 selects team
        // index 2 and centers the grid's third child.
        int.TryParse(ob.name, out index);

		Singleton<UserInfoManager>.Instance.SetMyTeamIndex(index-1);
		cengerGrid_.CenterOn( cengerGrid_.transform.GetChild( index - 1 ) );
    }

	public void OpenTeamEdit()
	{
		// The edit panel is created once, under this panel's parent, and loaded with the centered
		// team; later calls only reopen it.
		if(null == teamSettingPanel_)
		{
			teamSettingPanel_ = NGUITools.AddChild(transform.parent.gameObject, teamSettingPanelPrefab_).GetComponent<TeamSettingPanel>();
			teamSettingPanel_.InventoryPanelSetting(centerObejct.GetComponent<LobbyPlayerTeamItem>().GetTeamData(), this.OnCallbackByTeamSettingPanel, null);
		}

		///	Open
		teamSettingPanel_.OpenPanel (true);
	}
}
