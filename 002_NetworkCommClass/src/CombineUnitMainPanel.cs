/*
 * Runs a unit-combine screen. It waits for unit data, then lists the player's other units in a
 * sortable, filterable inventory grid. It previews the main unit's level and stats after absorbing
 * the selected material units. It then sends the combine to the server one material per request.
 * Start polls WaitForDataLoad, sizes the scroll clip and builds the grid and preview.
 * InventoryScrollViewSetting fills a queue that the InventoryUnitLoading coroutine turns into grid
 * slots over several frames. Combine, ExcuteCombine, SendMaterialUnitData and ResponsCombine form
 * a request loop over a queue of materials, and the main unit is shared through
 * GlobalSceneDataManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
public class CombineUnitMainPanel : MonoBehaviour, IUpdateInventoryPanel
{
    /// <summary>
    /// Union of all six type flags, so with this as filterType, CheckFilterType removes no unit of
    /// types 1 to 6.
    /// </summary>
    const TeamSettingPanel.INVENTORY_FILTER_TYPE FILTER_ALL = TeamSettingPanel.INVENTORY_FILTER_TYPE.ATTACK | 
        TeamSettingPanel.INVENTORY_FILTER_TYPE.HP |
        TeamSettingPanel.INVENTORY_FILTER_TYPE.SPEED |
        TeamSettingPanel.INVENTORY_FILTER_TYPE.RANGE |
        TeamSettingPanel.INVENTORY_FILTER_TYPE.SPLASH |
        TeamSettingPanel.INVENTORY_FILTER_TYPE.BALANCE;
    /// <summary>
    /// Direction of the current sort: flipped when the same sort key is chosen again, and reset to
    /// true when a different key is chosen.
    /// </summary>
    private bool bOrderDescending = true;
    /// <summary>
    /// Units still waiting to become grid slots; replaced on every InventoryScrollViewSetting call
    /// and drained by InventoryUnitLoading.
    /// </summary>
    private Queue<PlayerUnitData> inventoryUnitLoadingQueue = new Queue<PlayerUnitData>();
    private TeamSettingPanel.INVENTORY_SORT_TYPE sortType = TeamSettingPanel.INVENTORY_SORT_TYPE.LEVEL;
    private TeamSettingPanel.INVENTORY_FILTER_TYPE filterType = FILTER_ALL;
    public UIGrid inventoryGrid;
    public InventoryUnitForCombine inventoryItemPrefab;    
    public GameObject emptyInventoryItemPrefab;

	/// <summary>
	/// Set to true as the last step of Start, once the grid, preview and sort panel are set up.
	/// </summary>
	private bool bSettingComplete;
    public CharacterIconHelper combineMainUnitIcon;
    public UILabel mainUnitLevelLabel;
    public CombineUnitContainer combineUnitContainer;
    public UILabel combineLevelLabel;
    public UILabel combineHPLabel;
    public UILabel combineAttackLabel;
    public UILabel combineSigenLabel;

    public UILabel currentLevelLabel;
    public UILabel currentHPLabel;
    public UILabel currentAttackLabel;
    public UILabel currentMoveSpeedLabel;
    public UILabel currentAttackSpeedLabel;
    public UILabel currentSigenLabel;
    public UISprite mainUnitTypeIcon;
    public UILabel combinePriceLabel;

    /// <summary>
    /// Copy of the main unit taken by ExcuteCombine before any request, so the pre-combine values
    /// survive ResponsCombine updating the live unit; null until the first combine.
    /// </summary>
    PlayerUnitData backupCombinePlayerUnitData_;
    /// <summary>
    /// Materials not yet confirmed by the server; the head is the one whose request is in flight,
    /// and it is dequeued only on a successful response.
    /// </summary>
    Queue<PlayerUnitData> queueSendMaterialUnitDataList_;

    public TeamEditSortPopupPanel sortPanel;
    public UIButton combineButton;

    /// <summary>
    /// Running suffix for naming non-equipped slots; reset to 0 before each reload so names restart
    /// at combine_not_equip_unit_slot_0.
    /// </summary>
    private int notEquipSlotIndex;

	// Use this for initialization
    IEnumerator Start ()
	{
		// Polls every 0.1 seconds until UnitInfoManager reports its setup complete; nothing below
		// runs before then.
		while(!WaitForDataLoad())//データを待つ
		{
			yield return new WaitForSeconds(0.1f);
		}

        Debug.Log(" setting start");

        //inventory gridの表示クリップ
        Vector4 clip = inventoryGrid.transform.parent.GetComponent<UIScrollView>().panel.baseClipRegion;
        // Clip width in units of a 640-high screen: 1136x640 gives 1136, and 1920x1080 gives 1920
        // * 640 / 1080 ≈ 1137.8.
        clip.z = Screen.width * (640f / Screen.height);
        inventoryGrid.transform.parent.GetComponent<UIScrollView>().panel.baseClipRegion = clip;
        //ここまで

        if(Singleton<GlobalSceneDataManager>.Instance.combineMainUnitData != null)
        {
            combineMainUnitIcon.SetBodyTexture(Singleton<GlobalSceneDataManager>.Instance.combineMainUnitData.UnitId);
            mainUnitLevelLabel.text = string.Format("Lv.{0}", Singleton<GlobalSceneDataManager>.Instance.combineMainUnitData.Level);
        }

        // Shows the large type icon for the main unit's type and resizes the sprite to its native
        // pixel size.
        mainUnitTypeIcon.spriteName = MomoUtil.GetUnitTypeBIGSpriteName(Singleton<GlobalSceneDataManager>.Instance.combineMainUnitData.GetUnitInfo().type);
        mainUnitTypeIcon.MakePixelPerfect();

        // The grid is built with the stored sort and filter without toggling the order, then the
        // stat preview is filled, then the sort popup is linked so it can call back into
        // InventoryScrollViewSetting.
        UpdateInventoryScrollView();
        UpdateCombineStatusInfo();
        sortPanel.RegistParentPanel(this);
        bSettingComplete = true;
	}
    /// <summary>
    /// 強化前のユニットのデータを返します
    /// </summary>
    public PlayerUnitData GetBeforeCombinePlayerUnitData()
    {
        return backupCombinePlayerUnitData_;
    }

    /// <summary>
    /// Keeps the current filter; bSortChange defaults to true, so picking the current sort key
    /// again reverses the order.
    /// </summary>
    public void InventoryScrollViewSetting(TeamSettingPanel.INVENTORY_SORT_TYPE sorttype)
    {
        InventoryScrollViewSetting(sorttype, filterType);
    }

    IEnumerator InventoryUnitLoading()
    {
        int slotIndex = 0;
        int currentPreLoadingCount = 0;
        // An empty slot is added before any unit slot, so it is the first child the grid lays out.
        NGUITools.AddChild(inventoryGrid.gameObject, emptyInventoryItemPrefab);
        while (inventoryUnitLoadingQueue.Count > 0)//ロードされていないプレイヤーユニットがある限りループ
        {
            PlayerUnitData data = inventoryUnitLoadingQueue.Dequeue();
            GameObject clone = Instantiate(inventoryItemPrefab.gameObject) as GameObject;//プレイヤーユニットの数生成
			// Equipped units are initialised with the flag set and keep the prefab name; only
			// non-equipped slots get the numbered name.
			if(Singleton<UserInfoManager>.Instance.IsEquipedUnit(data))
			{
				clone.GetComponent<InventoryUnitForCombine>().InitInventoryUnit(data, true);//プレイヤーユニットクラス生成
			}
			else
			{
				clone.GetComponent<InventoryUnitForCombine>().InitInventoryUnit(data, false);//プレイヤーユニットクラス生成
                clone.name = "combine_not_equip_unit_slot_" + notEquipSlotIndex;
                notEquipSlotIndex++;
			}
			clone.transform.parent = inventoryGrid.transform;
            clone.transform.localScale = Vector3.one;
            clone.transform.localPosition = Vector3.zero;

			List<PlayerUnitData> combineMaterialUnitList = combineUnitContainer.GetCombineUnitDataList();
			// If this unit is already selected in the combine container (matched by UniqueID), the
			// new slot is clicked and the container item is rebound to it, so the selection
			// survives the rebuild that destroyed the old slots.
			foreach(CombineUnitItem unit in combineUnitContainer.combineUnitList)
			{
				if(unit.GetUnitData() != null && unit.GetUnitData().UniqueID == data.UniqueID)
				{
					clone.GetComponent<InventoryUnitForCombine>().OnClick();
                    unit.SetCombineUnit(clone.GetComponent<InventoryUnitForCombine>(), data);
					break;
				}
			}

            inventoryGrid.repositionNow = true;
            // Frame pacing: the counter is 0 and 1 for the first two units, so the first three
            // slots are created before the first yield, then one slot per frame after that.
            if (currentPreLoadingCount >= 2)
            {
                yield return 0;
            }
            currentPreLoadingCount++;
        }
    }

    public void InventoryScrollViewSetting(TeamSettingPanel.INVENTORY_SORT_TYPE sorttype, TeamSettingPanel.INVENTORY_FILTER_TYPE filtertype, bool bSortChange = true)
    {
        //既に表示されているボックス消す
        for (int j = 0; j < inventoryGrid.transform.childCount; j++)
            Destroy(inventoryGrid.GetChild(j).gameObject);

        Dictionary<long, PlayerUnitData> unitList = Singleton<UserInfoManager>.Instance.GetAllUnitList();
        List<PlayerUnitData> unitIDList = new List<PlayerUnitData>();
        List<PlayerUnitData> careUnitIDList = new List<PlayerUnitData>();
        List<PlayerUnitData> dislikeUnitIDList = new List<PlayerUnitData>();
        foreach (PlayerUnitData data in unitList.Values)
        {
			// The main unit is excluded by reference, so it can never be offered as its own
			// material.
			if (data == Singleton<GlobalSceneDataManager>.Instance.combineMainUnitData)
            {
                continue;
            }
            unitIDList.Add(data);
        }
        //逆順が指定されていた場合は逆順にしていまい

        if (bSortChange)
        {
            // Example: LEVEL descending, then LEVEL chosen again gives ascending, and choosing
            // RARE after that resets to descending.
            if (sortType == sorttype)
            {
                bOrderDescending = !bOrderDescending;
            }
            else
            {
                bOrderDescending = true;
            }
        }

        this.sortType = sorttype;
        this.filterType = filtertype;

        // Pre-sort by rarity, highest first. The LINQ sorts below are stable, so this order only
        // survives among units tied on every key.
        unitIDList.Sort(delegate(PlayerUnitData a, PlayerUnitData b)
        {
            return b.GetUnitInfo().rare - a.GetUnitInfo().rare;
        });

        List<PlayerUnitData> unitKeys = null;
        // Tie-breakers compare ToString() text, not numbers, so a UnitId of 10 sorts before 9.
        switch (this.sortType)
        {
            case TeamSettingPanel.INVENTORY_SORT_TYPE.LEVEL://レベル順
                if (this.bOrderDescending)
                {
                    // The level sort keys on Exp rather than the Level field.
                    unitKeys = unitIDList.OrderByDescending(l => l.Exp).ThenBy(l => l.UnitId.ToString()).ThenBy(l => l.GetUnitInfo().rare.ToString()).ToList();
                }
                else
                {
                    unitKeys = unitIDList.OrderBy(l => l.Exp).ThenBy(l => l.UnitId.ToString()).ThenBy(l => l.GetUnitInfo().rare.ToString()).ToList();
                }
                break;
            case TeamSettingPanel.INVENTORY_SORT_TYPE.RARE://レアリティ順
                if (this.bOrderDescending)
                {
                    unitKeys = unitIDList.OrderByDescending(l => l.GetUnitInfo().rare).ThenBy(l => l.UnitId.ToString()).ThenBy(l => l.Exp.ToString()).ToList();
                }
                else
                {
                    unitKeys = unitIDList.OrderBy(l => l.GetUnitInfo().rare).ThenBy(l => l.UnitId.ToString()).ThenBy(l => l.Exp.ToString()).ToList();
                }
                break;
            case TeamSettingPanel.INVENTORY_SORT_TYPE.ATTACK_POWER://アタックパワー順
                if (this.bOrderDescending)
                {
                    unitKeys = unitIDList.OrderByDescending(l => l.GetUnitInfo().GetAttackPower()).ThenBy(l => l.UnitId.ToString()).ThenBy(l => l.Exp.ToString()).ToList();
                }
                else
                {
                    unitKeys = unitIDList.OrderBy(l => l.GetUnitInfo().GetAttackPower()).ThenBy(l => l.UnitId.ToString()).ThenBy(l => l.Exp.ToString()).ToList();
                }
                break;
            case TeamSettingPanel.INVENTORY_SORT_TYPE.HP://HP順
                if (this.bOrderDescending)
                {
                    unitKeys = unitIDList.OrderByDescending(l => l.GetUnitInfo().GetHP()).ThenBy(l => l.UnitId.ToString()).ThenBy(l => l.Exp.ToString()).ToList();
                }
                else
                {
                    unitKeys = unitIDList.OrderBy(l => l.GetUnitInfo().GetHP()).ThenBy(l => l.UnitId.ToString()).ThenBy(l => l.Exp.ToString()).ToList();
                }
                break;
            case TeamSettingPanel.INVENTORY_SORT_TYPE.RECENT://新しい順
                if (this.bOrderDescending)
                {
                    // This sort keys on UniqueID, largest first when descending.
                    unitKeys = unitIDList.OrderByDescending(l => l.UniqueID).ThenBy(l => l.UnitId.ToString()).ThenBy(l => l.Exp.ToString()).ToList();
                }
                else
                {
                    unitKeys = unitIDList.OrderBy(l => l.UniqueID).ThenBy(l => l.UnitId.ToString()).ThenBy(l => l.Exp.ToString()).ToList();
                }
                break;
            case TeamSettingPanel.INVENTORY_SORT_TYPE.SIGEN://士気順
                if (this.bOrderDescending)
                {
                    unitKeys = unitIDList.OrderByDescending(l => l.GetUnitInfo().GetSigen()).ThenBy(l => l.UnitId.ToString()).ThenBy(l => l.Exp.ToString()).ToList();
                }
                else
                {
                    unitKeys = unitIDList.OrderBy(l => l.GetUnitInfo().GetSigen()).ThenBy(l => l.UnitId.ToString()).ThenBy(l => l.Exp.ToString()).ToList();
                }
                break;
        }
        // Drops every unit whose type flag is missing from filterType, after sorting so the
        // remaining order is kept.
        unitKeys.RemoveAll(new System.Predicate<PlayerUnitData>(CheckFilterType));
        // The queue takes the sorted, filtered order, which is the order the slots appear in.
        inventoryUnitLoadingQueue = new Queue<PlayerUnitData>(unitKeys);//表示させるプレイヤーユニットのデータを格納
        notEquipSlotIndex = 0;
        // Stopping by name before restarting keeps a previous load from still dequeuing from the
        // new queue alongside the new coroutine.
        StopCoroutine("InventoryUnitLoading");
        StartCoroutine("InventoryUnitLoading");

        // Scrolls back to the start so the rebuilt list is shown from its first slot.
        inventoryGrid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
        inventoryGrid.repositionNow = true;
    }

    /// <summary>
    /// Returns true for units to remove. Types 1 to 6 each map to one flag, and other types return
    /// false, so they are kept under any filter. Example: with filterType ATTACK|HP, a type-3 unit
    /// has its SPEED bit clear and is removed.
    /// </summary>
    bool CheckFilterType(PlayerUnitData data)//属性でフィルタ
    {
        switch (data.GetUnitInfo().type)
        {
            case 1:
                if ((filterType & TeamSettingPanel.INVENTORY_FILTER_TYPE.ATTACK) != TeamSettingPanel.INVENTORY_FILTER_TYPE.ATTACK)
                    return true;
                break;
            case 2:
                if ((filterType & TeamSettingPanel.INVENTORY_FILTER_TYPE.HP) != TeamSettingPanel.INVENTORY_FILTER_TYPE.HP)
                    return true;
                break;
            case 3:
                if ((filterType & TeamSettingPanel.INVENTORY_FILTER_TYPE.SPEED) != TeamSettingPanel.INVENTORY_FILTER_TYPE.SPEED)
                    return true;
                break;
            case 4:
                if ((filterType & TeamSettingPanel.INVENTORY_FILTER_TYPE.RANGE) != TeamSettingPanel.INVENTORY_FILTER_TYPE.RANGE)
                    return true;
                break;
            case 5:
                if ((filterType & TeamSettingPanel.INVENTORY_FILTER_TYPE.SPLASH) != TeamSettingPanel.INVENTORY_FILTER_TYPE.SPLASH)
                    return true;
                break;
            case 6:
                if ((filterType & TeamSettingPanel.INVENTORY_FILTER_TYPE.BALANCE) != TeamSettingPanel.INVENTORY_FILTER_TYPE.BALANCE)
                    return true;
                break;
        }
        return false;
    }

    /// <summary>
    /// Rebuilds with the stored sort and filter and bSortChange false, so the order direction is
    /// not toggled.
    /// </summary>
    public void UpdateInventoryScrollView()
    {
        InventoryScrollViewSetting(this.sortType, this.filterType, false);
    }
    //合成中のユニットの情報
    public void UpdateCombineStatusInfo()
    {
        PlayerUnitData mainUnit = Singleton<GlobalSceneDataManager>.Instance.combineMainUnitData;
        int addExp = Singleton<CombineUnitSceneManager>.Instance.combineUnitContainer.GetCombineUnitExpAll();

        // With no exp to add, for example when nothing is selected, the combine button's collider
        // is disabled and it is greyed out.
        if (addExp == 0)
        {
            combineButton.collider2D.enabled = false;
            combineButton.GetComponent<UISprite>().color = Color.gray;
        }
        else
        {
            combineButton.collider2D.enabled = true;
            combineButton.GetComponent<UISprite>().color = Color.white;
        }

        Debug.Log("add exp : " + addExp);
        Debug.Log("total unit exp : " + (mainUnit.Exp + addExp));
		int combineLevel = Singleton<UnitInfoManager>.Instance.GetUnitLevel(mainUnit.Exp + addExp);
        // The level cap rises 5 per special compose, counting the main unit's own and the selected
        // materials', clamped to 0..4. Example: max_level 50 with 1 own and 2 from materials gives
        // 65, and 3 own plus 3 from materials is clamped to 4, giving 70.
        int containSpecialCompose = Mathf.Clamp(mainUnit.SpecialComposeCount + Singleton<CombineUnitSceneManager>.Instance.combineUnitContainer.GetContainSpecialComposeUnitCount(), 0, 4);
        int maxLevel = mainUnit.GetUnitInfo().max_level + containSpecialCompose * 5;
        if (combineLevel > maxLevel)
        {
            combineLevel = maxLevel;
        }

        // Two fresh stat objects share the same SpecialComposeCount, one at the current level and
        // one at the preview level; their differences fill the + labels.
        UnitInfoForBattle mainUnitInfo = MomoUtil.CreateNewUnitInfo(mainUnit.GetUnitInfo());
        mainUnitInfo.SetUserData(Singleton<UnitInfoManager>.Instance.GetUnitLevel(mainUnit.Exp), mainUnit.SpecialComposeCount, 1.0f);

        UnitInfoForBattle combineUnitInfo = MomoUtil.CreateNewUnitInfo(mainUnit.GetUnitInfo());
        combineUnitInfo.SetUserData(combineLevel, mainUnit.SpecialComposeCount, 1.0f);

        combineLevelLabel.text = string.Format("[fcfb03]{0}[ccfdcc]/{1}", combineLevel, maxLevel);
        
        // Progress within the current level. Example with a table of 0, 100, 250: Level 2 and Exp
        // 180 give 180 - 100 = 80 of 250 - 100 = 150, about 0.53.
        int getNextExp = mainUnit.Exp - Singleton<UnitInfoManager>.Instance.GetUnitExpTable()[mainUnit.Level - 1];
        int totalExp = Singleton<UnitInfoManager>.Instance.GetUnitExpTable()[mainUnit.Level] - Singleton<UnitInfoManager>.Instance.GetUnitExpTable()[mainUnit.Level - 1];
        float NextExpRate = (float)getNextExp / (float)totalExp;
        
		// The same fraction for the preview level, using the combined exp against that level's
		// thresholds.
		getNextExp = mainUnit.Exp + addExp - Singleton<UnitInfoManager>.Instance.GetUnitExpTable()[combineLevel - 1];
		totalExp = Singleton<UnitInfoManager>.Instance.GetUnitExpTable()[combineLevel] - Singleton<UnitInfoManager>.Instance.GetUnitExpTable()[combineLevel - 1];
        float combineExpRate = (float)getNextExp / (float)totalExp;

        combineHPLabel.text = string.Format("+ {0}", combineUnitInfo.GetHP() - mainUnitInfo.GetHP());
        combineAttackLabel.text = string.Format("+ {0}", combineUnitInfo.GetAttackPower() - mainUnitInfo.GetAttackPower());
        combineSigenLabel.text = string.Format("+ {0}", combineUnitInfo.GetSigen() - mainUnitInfo.GetSigen());

        currentLevelLabel.text = string.Format("{0}", mainUnit.Level);
        currentMoveSpeedLabel.text = string.Format("{0:N2}", mainUnitInfo.GetMoveSpeed());
        currentHPLabel.text = string.Format("{0}", mainUnitInfo.GetHP());
        currentAttackLabel.text = string.Format("{0}", mainUnitInfo.GetAttackPower());
        currentSigenLabel.text = string.Format("{0}", mainUnitInfo.GetSigen());
        currentAttackSpeedLabel.text = string.Format("{0:N2}", mainUnitInfo.attack_speed_per_sec);

        // Total coin cost of all selected materials, as reported by the combine container.
        combinePriceLabel.text = Singleton<CombineUnitSceneManager>.Instance.combineUnitContainer.GetCombinePriceAll().ToString();
    }
    void OnCombineConfirm(string id)
    {
        // Case-insensitive, so "Yes" or "YES" also proceeds; any other answer does nothing.
        if(id.ToLower() == "yes")
        {
            ExcuteCombine();
        }
    }
    public void Combine()
    {
        // Coins are checked first. If short, a dialog offers the coin exchange through
        // GrowthCoinCompChange and the combine stops.
        if(Singleton<UserInfoManager>.Instance.TotalCoin < Singleton<CombineUnitSceneManager>.Instance.combineUnitContainer.GetCombinePriceAll())
        {
            Singleton<DialogManager>.Instance.AddDialog("DefaultYesNo", "コインが足りないゾ。コインの交換をする?", GrowthCoinCompChange, Dialog.Option.NONE);
            return;
        }

        // The first material of rarity 3 or more opens a confirmation and returns; the combine
        // then continues only through OnCombineConfirm.
        foreach (var unit in combineUnitContainer.GetCombineUnitDataList())
        {
            if (unit.GetUnitInfo().rare >= 3)
            {
                var dialog = Singleton<DialogManager>.Instance.AddDialog("DefaultYesNo", "レア度３以上のお仲間が含まれています。\nパワーアップしてもよろしいですか?", OnCombineConfirm, Dialog.Option.NONE);
                // The dialog's CommentLabel child is looked up by name to set its font size to 24.
                UILabel label = dialog.transform.FindChild("CommentLabel").GetComponent<UILabel>();
                label.fontSize = 24;

                return;
            }
        }

        ExcuteCombine();            
    }

    void ExcuteCombine()
    {
        queueSendMaterialUnitDataList_ = new Queue<PlayerUnitData>();
        // Field-by-field copy into a new object, so later changes to the live main unit do not
        // alter this snapshot.
        backupCombinePlayerUnitData_ = new PlayerUnitData();

        backupCombinePlayerUnitData_.UnitId = Singleton<GlobalSceneDataManager>.Instance.combineMainUnitData.UnitId;
        backupCombinePlayerUnitData_.UniqueID = Singleton<GlobalSceneDataManager>.Instance.combineMainUnitData.UniqueID;
        backupCombinePlayerUnitData_.Exp = Singleton<GlobalSceneDataManager>.Instance.combineMainUnitData.Exp;
        backupCombinePlayerUnitData_.Level = Singleton<GlobalSceneDataManager>.Instance.combineMainUnitData.Level;
        backupCombinePlayerUnitData_.SpecialComposeCount = Singleton<GlobalSceneDataManager>.Instance.combineMainUnitData.SpecialComposeCount;

        List<int> idlist = new List<int>();
        List<PlayerUnitData> combineUnit = combineUnitContainer.GetCombineUnitDataList();
        
        // Materials are ordered by composition exp, smallest first, so requests go out in that
        // order and idlist matches it.
        combineUnit.Sort(delegate(PlayerUnitData a, PlayerUnitData b)
        {
            return Singleton<UnitInfoManager>.Instance.GetCompositionExp(a, 0) - Singleton<UnitInfoManager>.Instance.GetCompositionExp(b, 0);
        });
        
        
        foreach (var unit in combineUnit)
        {
            Debug.Log(unit.UniqueID);
            Debug.Log(unit.UnitId);
            idlist.Add(unit.UnitId);
            queueSendMaterialUnitDataList_.Enqueue(unit);
        }

        // The animation controller receives the main unit id and material ids before the first
        // request is sent.
        Singleton<CombineUnitSceneManager>.Instance.combineAnimationController.SetCombineUnitIdList(Singleton<GlobalSceneDataManager>.Instance.combineMainUnitData.UnitId, idlist);

        SendMaterialUnitData();
    }

    void GrowthCoinCompChange(string buttonId)
    {
        // Exact match on "Yes" here, unlike the case-insensitive check in OnCombineConfirm.
        if (buttonId == "Yes")
        {
            // Reuses an open shop dialog if there is one, otherwise creates one with a black mask,
            // then switches it to the coin tab.
            ShopDlg growthCoinCompDlg = Singleton<DialogManager>.Instance.GetDialog<ShopDlg>("ShopDlg");
            
            if (growthCoinCompDlg == null)
            {
                growthCoinCompDlg = Singleton<DialogManager>.Instance.AddDialog<ShopDlg>("ShopDlg", null, null, Dialog.Option.BLACK_MASK);
            }
            growthCoinCompDlg.OpenTab(ShopDlg.Tab.COIN);
        }
    }

    void SendMaterialUnitData()
    {
        // With nothing queued this returns, so no request is sent.
        if(queueSendMaterialUnitDataList_ == null || queueSendMaterialUnitDataList_.Count == 0)
        {
            return;
        }

        APIPlayerUnitCompositionReq sendunit = new APIPlayerUnitCompositionReq();
        sendunit.base_unit = Singleton<GlobalSceneDataManager>.Instance.combineMainUnitData.UniqueID;
        // Peek rather than Dequeue: the material stays at the head until ResponsCombine confirms
        // it.
        PlayerUnitData data = queueSendMaterialUnitDataList_.Peek();
        sendunit.material_unit = data.UniqueID;
        Debug.Log(sendunit.base_unit);
        Debug.Log(sendunit.material_unit);
        NetworkProcesser.SendProcess("player_unit_composition/", sendunit, ResponsCombine, true); 
    }

    void ResponsCombine(WWW respons)
    {
        var recvresult = NetworkProcesser.RecvProcess<APIPlayerUnitCompositionRes>(respons, null, true, true);
        
        // Only result 0 is handled. On any other result nothing here changes, the queue keeps its
        // head, and no further request is sent.
        if(recvresult.result == 0)
        {            
            // Paid and free coin balances are taken from the server after each material.
            Singleton<UserInfoManager>.Instance.Coin = recvresult.@field[0].player[0].coin;
            Singleton<UserInfoManager>.Instance.FreeCoin = recvresult.@field[0].player[0].coin_free;
            
            // The main unit is found by the returned id, and its exp, level and special-compose
            // count are updated and its stats recomputed.
            PlayerUnitData returnData = Singleton<UserInfoManager>.Instance.GetMyInventoryUnit(recvresult.@field[0].unit_info[0].id);
            returnData.Exp = recvresult.@field[0].unit_info[0].exp;
            returnData.Level = recvresult.@field[0].unit_info[0].level;
            returnData.SpecialComposeCount = recvresult.@field[0].unit_info[0].sc_count;

            returnData.GetUnitInfo().SetUserData(returnData.Level, returnData.SpecialComposeCount, 1.0f);
            
            // The confirmed material leaves the queue and the inventory; if any remain, the next
            // request starts, so requests run strictly one at a time.
            PlayerUnitData removeData = queueSendMaterialUnitDataList_.Dequeue();
            Singleton<UserInfoManager>.Instance.RemoveUnit(removeData);
            if (queueSendMaterialUnitDataList_.Count != 0)
            {
                SendMaterialUnitData();
            }
            else
            {
                // After the last material, the updated unit becomes the shared main unit, the
                // selection is cleared, and the result animation panel is shown. Then the level
                // label, grid and preview are refreshed.
                Singleton<GlobalSceneDataManager>.Instance.combineMainUnitData = returnData;
                Singleton<CombineUnitSceneManager>.Instance.combineUnitContainer.RemoveCombineUnitAll();
                Singleton<CombineUnitSceneManager>.Instance.combineAnimationController.ShowPanel();

                mainUnitLevelLabel.text = string.Format("Lv.{0}", Singleton<GlobalSceneDataManager>.Instance.combineMainUnitData.Level);
                
                UpdateInventoryScrollView();
                UpdateCombineStatusInfo();
            }
            inventoryGrid.repositionNow = true;
        }

    }

	private bool WaitForDataLoad()
    {
		// Reports whether UnitInfoManager has finished loading the player and unit data; Start
		// waits on this.
		if(Singleton<UnitInfoManager>.Instance.IsSettingComplete() == false)//プレイヤーユニット、ユニットのデータがまだなら
		{
			return false;
		}

		return true;
	}

}
