/*
 * A team-edit slot that shows one unit or an empty frame and turns NGUI press, drag and click
 * events into calls on the parent TeamSettingPanel. Holding a press still for 0.5 s opens the unit
 * info dialog. Dragging a slot onto another slot feeds both to the panel as if tapped in turn, and
 * dropping it elsewhere can empty it. The panel reference and the current drag are static, so
 * every slot shares them. Animation guards (cloneForAnimation_, bWaitEquipAnimation) make drags
 * and clicks be ignored while a unit is being swapped in or out. InitItem must run before any
 * method that writes to teamData_.
 */
using UnityEngine;

public class TeamEditUnitItemForAllEdit : UIDragDropItem, ILeaderChanger
{
    private const string WAKU_FORMAT = "star{0}board"; // 星枠フォーマット
    private const string WAKU_FORMAT_FRAME = "star{0}board_front"; // 星枠フォーマット
    /// <summary>
    /// Shared by all slots: set in StartDragging and read when the drop happens, so only one drag
    /// is tracked at a time.
    /// </summary>
    private static TeamEditUnitItemForAllEdit currentDraggingItem_;
    public int slotindex;
    public CharacterIconHelper iconhelper;
    public UILabel lvLabel;
    public RareGradeObject rareGradeOb; // レア度
    private PlayerUnitData unitData;
    /// <summary>
    /// Static, so the most recent InitItem call sets the panel for every slot.
    /// </summary>
    private static TeamSettingPanel parentPanel_;
    private PlayerTeamData teamData_;
    public GameObject leaderMark_; // 隊長マーク
    public GameObject selectFrame_; // 選択枠
    public UISprite backgroundFrame_; // 枠
    /// <summary>
    /// Fading copy of this slot made by DisappearAniamtion; while it exists, drags and clicks on
    /// this slot are refused.
    /// </summary>
    private GameObject cloneForAnimation_;

    /// <summary>
    /// True from press until release; InvokeShowUnitInfo needs it so a short tap never opens the
    /// info dialog.
    /// </summary>
    private bool bPress = false;
    /// <summary>
    /// Set for 0.25 s after SetItem so input during the equip animation is ignored.
    /// </summary>
    private bool bWaitEquipAnimation = false;
    Vector3 pressMouseposition;
    
    private bool bFirstCheckIgnore = true;

    public TeamEditUnitItemForAllEdit()
    {
        
    }
    /// <summary>
    /// Selects the slot first so the frame shows even if StartDragging then refuses the drag.
    /// </summary>
    protected override void OnDragDropStart()
    {
        base.OnDragDropStart();
        SelectItem();
    }
    protected override void StartDragging()
    {
        // Clearing bPress cancels the pending long-press info dialog once a drag begins.
        bPress = false;
        // No drag for an empty slot, while the panel already holds a selected slot, or during
        // either animation.
        if (unitData == null || parentPanel_.GetCurrentChangeUnitBase() != null || cloneForAnimation_ != null || bWaitEquipAnimation)
            return;
        base.StartDragging();
        currentDraggingItem_ = this;
        // Hides the slot's own visuals so only the dragged copy is seen.
        VirtualEmpty(true);
    }

    protected override void OnDragDropRelease(GameObject surface)
    {
        base.OnDragDropRelease(surface);
        // A long press may have opened the info dialog during the drag; the drop is then cancelled
        // and both slots restored.
        if (Singleton<DialogManager>.Instance.GetDialog("UnitInfoPanelDlg"))
        {
            VirtualEmpty(false);
            Debug.Log("unitdlg");
            if (currentDraggingItem_ != null)
            {
                currentDraggingItem_.VirtualEmpty(false);
                currentDraggingItem_.UnSelectItemForNotifyParentPanel();
            }
            return;
        }
        // Source then target go through OnCharacterClick, the same path as tapping one slot after
        // the other.
        currentDraggingItem_.OnCharacterClick();
        TeamEditUnitItemForAllEdit dragTarget = surface != null ? surface.GetComponent<TeamEditUnitItemForAllEdit>() : null;
        if (dragTarget != null)
        {
            dragTarget.OnCharacterClick();
        }
        else if(parentPanel_.GetCheckedUnitList().Count > 1)
        {
            currentDraggingItem_.UnEquipItemForDragging();
        }

        // Whatever the drop target, the dragged slot becomes visible again and the selection is
        // cleared on both sides.
        if (currentDraggingItem_ != null)
        {
            currentDraggingItem_.VirtualEmpty(false);
            currentDraggingItem_.UnSelectItemForNotifyParentPanel();
        }
    }


    private void VirtualEmpty(bool bEmpty)
    {
        // "Container" holds the unit's visuals; it is toggled here and faded by alpha elsewhere.
        transform.FindChild("Container").gameObject.SetActive(!bEmpty);
    }


    public void OnPress(bool bpress)
    {
        // Presses during the equip animation are ignored entirely, so bPress keeps its old value.
        if (bWaitEquipAnimation)
            return;
        bPress = bpress;
        if (bpress)
        {
            if(cloneForAnimation_ != null)
            {
                // A new press discards any afterimage still playing.
                Destroy(cloneForAnimation_);
            }
            cloneForAnimation_ = null;
            CancelInvoke(); // 直前のInvokeがたまに残ってしまうので 
            pressMouseposition = Input.mousePosition;
            // Long press: after 0.5 s InvokeShowUnitInfo decides whether the press was held in
            // place.
            this.Invoke("InvokeShowUnitInfo", 0.5f);
        }
        Debug.Log(gameObject.name + " " + bpress);
    }

    void InvokeShowUnitInfo()
    {
        // Movement tolerance scales from a 960-wide layout: at 1920 px baseRate is 2, so the
        // pointer may drift up to 60 px; at 960 px, 30 px.
        float baseRate = Screen.width / 960f;
        if (bPress && Vector3.Distance(Input.mousePosition, pressMouseposition) < 30 * baseRate &&Singleton<DialogManager>.Instance.GetDialog("UnitInfoPanelDlg") == false)
        {
            OnInfoButtonClick(); // 情報表示 （ボタンの代わり）
        }
    }

    public void UnSelectItemForNotifyParentPanel()
    {
        // Clears the panel's selection as well; UnSelectItem alone only changes visuals.
        parentPanel_.UnSelectChangeUnitBase();
        UnSelectItem();
    }
    public void UnSelectItem()
    {
        selectFrame_.SetActive(false);
        transform.FindChild("empty_select").gameObject.SetActive(false);
    }
    public void UnEquipItemForDragging()
    {
        // Relies on the panel's current selection, which OnDragDropRelease sets just before
        // through OnCharacterClick.
        parentPanel_.OnEmptyButtonClick();
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void InitItem(TeamSettingPanel parentPanel, PlayerTeamData teamData = null)
    {
        unitData = null;
        teamData_ = teamData;
        parentPanel_ = parentPanel;
        selectFrame_.SetActive(false);
        transform.FindChild("empty_select").gameObject.SetActive(false);
        SetLeaderMask(false);
    }
    public bool IsLeader()
    {
        // Reads the mark's visibility, not the team data.
        return leaderMark_.activeSelf;
    }
    /// <summary>
    /// Animated equip: stores the unit's UniqueID at slotindex, changes the frame, fades out any
    /// replaced unit, fills the labels and blocks input for 0.25 s.
    /// </summary>
    public void SetItem(PlayerUnitData data)
    {
        if (data == null)
        {
            SetEmpty();
            return;
        }
        teamData_.SetTeamUnit(slotindex, data.UniqueID);
        // 枠を変える
        int rare = data.GetUnitInfo().rare;
        // Rarity picks the frame set: 1–3 → 1, 4 → 2, 5–6 → 3; e.g. rare 4 gives "star2board" and
        // "star2board_front". Any other value keeps the previous sprites.
        switch (rare)
        {
            case 1:
            case 2:
            case 3:
                backgroundFrame_.spriteName = string.Format(WAKU_FORMAT, 1);
                backgroundFrame_.transform.FindChild("frame").GetComponent<UISprite>().spriteName = string.Format(WAKU_FORMAT_FRAME, 1);
                break;
            case 4:
                backgroundFrame_.spriteName = string.Format(WAKU_FORMAT, 2);
                backgroundFrame_.transform.FindChild("frame").GetComponent<UISprite>().spriteName = string.Format(WAKU_FORMAT_FRAME, 2);
                break;
            case 5:
            case 6:
                backgroundFrame_.spriteName = string.Format(WAKU_FORMAT, 3);
                backgroundFrame_.transform.FindChild("frame").GetComponent<UISprite>().spriteName = string.Format(WAKU_FORMAT_FRAME, 3);
                break;
            default:
                break;
        }

        if (unitData != null)
        {
            // Runs before the visuals below are updated, so the clone shows the outgoing unit.
            DisappearAniamtion();
        }
        unitData = data;
        iconhelper.gameObject.SetActive(true);
        rareGradeOb.gameObject.SetActive(true);
        selectFrame_.SetActive(false);
        transform.transform.FindChild("empty_select").gameObject.SetActive(false);
        transform.FindChild("Container").FindChild("infoButton").GetComponent<UISprite>().spriteName = "info_bt";
        transform.FindChild("Container").FindChild("infoButton").GetComponent<UIButton>().normalSprite = "info_bt";
        var cost = transform.FindChild("Container").FindChild("cost").FindChild("Label").GetComponent<UILabel>();
        // The variable rare is reused for the GetSigen value shown in the cost label.
        rare = unitData.GetUnitInfo().GetSigen();
        cost.text = rare.ToString();
        transform.FindChild("Container").FindChild("type_icon").GetComponent<UISprite>().spriteName = MomoUtil.GetUnitTypeSpriteName(unitData.GetUnitInfo().type);

        iconhelper.SetBodyTexture(data.UnitId);
        lvLabel.text = "Lv" + data.Level;
        rareGradeOb.InitGrade(data.GetUnitInfo().rare);
 
        // SetLeaderMask(true) also writes slotindex back to the team data as leader slot.
        if (teamData_.GetLeaderSlot(false) == slotindex)
        {
            SetLeaderMask(true);
        }
        else
        {
            SetLeaderMask(false);
        }

        // アニメーション中の操作をブロックするように
        bWaitEquipAnimation = true;
        // InvokeSetitem ends the block and restores Container alpha, which SetEmpty sets to 0.
        Invoke("InvokeSetitem", 0.25f);
        
    }

    /// <summary>
    /// Immediate equip: same display steps as SetItem but with no afterimage and no 0.25 s block.
    /// </summary>
    public void SetDirectEquipItem(PlayerUnitData data, bool bLeader = false)
    {
        if (data == null)
        {
            // unitData is cleared first, so SetEmpty skips the afterimage.
            unitData = null;
            SetEmpty();
            return;
        }
        teamData_.SetTeamUnit(slotindex, data.UniqueID);
        // The leader slot is written before the check below, so a slot made leader here shows the
        // mark.
        if(bLeader)
        {
            teamData_.SetLeaderSlot(slotindex);
        }

        // 枠を変える
        int rare = data.GetUnitInfo().rare;
        switch (rare)
        {
            case 1:
            case 2:
            case 3:
                backgroundFrame_.spriteName = string.Format(WAKU_FORMAT, 1);
                backgroundFrame_.transform.FindChild("frame").GetComponent<UISprite>().spriteName = string.Format(WAKU_FORMAT_FRAME, 1);
                break;
            case 4:
                backgroundFrame_.spriteName = string.Format(WAKU_FORMAT, 2);
                backgroundFrame_.transform.FindChild("frame").GetComponent<UISprite>().spriteName = string.Format(WAKU_FORMAT_FRAME, 2);
                break;
            case 5:
            case 6:
                backgroundFrame_.spriteName = string.Format(WAKU_FORMAT, 3);
                backgroundFrame_.transform.FindChild("frame").GetComponent<UISprite>().spriteName = string.Format(WAKU_FORMAT_FRAME, 3);
                break;
            default:
                break;
        }

        unitData = data;
        iconhelper.gameObject.SetActive(true);
        rareGradeOb.gameObject.SetActive(true);
        selectFrame_.SetActive(false);
        transform.transform.FindChild("empty_select").gameObject.SetActive(false);
        transform.FindChild("Container").FindChild("infoButton").GetComponent<UISprite>().spriteName = "info_bt";
        transform.FindChild("Container").FindChild("infoButton").GetComponent<UIButton>().normalSprite = "info_bt";
        var cost = transform.FindChild("Container").FindChild("cost").FindChild("Label").GetComponent<UILabel>();
        rare = unitData.GetUnitInfo().GetSigen();
        cost.text = rare.ToString();
        transform.FindChild("Container").FindChild("type_icon").GetComponent<UISprite>().spriteName = MomoUtil.GetUnitTypeSpriteName(unitData.GetUnitInfo().type);

        iconhelper.SetBodyTexture(data.UnitId);
        lvLabel.text = "Lv" + data.Level;
        rareGradeOb.InitGrade(data.GetUnitInfo().rare);

        Debug.Log(teamData_.GetLeaderSlot(true));
        if (teamData_.GetLeaderSlot(true) == slotindex)
        {
            SetLeaderMask(true);
        }
        else
        {
            SetLeaderMask(false);
        }

        // Called directly, so input is never blocked and Container is fully visible at once.
        InvokeSetitem();
    }

    private void InvokeSetitem()
    {
        bWaitEquipAnimation = false;
        transform.FindChild("Container").GetComponent<UIWidget>().alpha = 1f;
    } 


    void DisappearAniamtion()
    {
        // The copy is added as a child of this object; each tween is added to it and started by
        // hand.
        cloneForAnimation_ = NGUITools.AddChild(gameObject, gameObject);
        TweenAlpha tweenA = cloneForAnimation_.AddComponent<TweenAlpha>();
        tweenA.from = 1.0f;
        tweenA.to = 0.0f;
        tweenA.duration = 0.3f;

        TweenPosition tweenP = cloneForAnimation_.AddComponent<TweenPosition>();
        tweenP.from = cloneForAnimation_.transform.position;
        tweenP.to = cloneForAnimation_.transform.position + Vector3.down*100f;
        tweenP.duration = 0.5f;
        tweenA.Play();
        tweenP.Play();
        // One second outlasts both tweens (0.3 s fade, 0.5 s drop of 100 units) before the copy is
        // destroyed.
        Invoke("InvokeDisappearAnimationComplete", 1f);
    }
    private void InvokeDisappearAnimationComplete()
    {
        Destroy(cloneForAnimation_);
        cloneForAnimation_ = null;
    }

    public bool IsEmpty()
    {
        if (unitData == null)
            return true;
        return false;
    }

    /// <summary>
    /// 空に設定
    /// </summary>
    public void SetEmpty()
    {
        if (unitData != null && cloneForAnimation_ == null) // 残像エフェクトの作成が失敗していた場合
        {
            DisappearAniamtion();
        }
        // An empty slot is stored in the team data as 0.
        teamData_.SetTeamUnit(slotindex, 0);
        unitData = null;
        iconhelper.gameObject.SetActive(false);
        rareGradeOb.gameObject.SetActive(false);
        selectFrame_.SetActive(false);
        transform.FindChild("empty_select").gameObject.SetActive(false);
        lvLabel.text = string.Empty;
        SetLeaderMask(false);
        // Visuals are hidden by alpha, not deactivated, and the "Empty" object is shown instead.
        transform.FindChild("Container").GetComponent<UIWidget>().alpha = 0.0f;
        transform.FindChild("Empty").gameObject.SetActive(true);

        // 枠を変える
        backgroundFrame_.spriteName = string.Format(WAKU_FORMAT, 1);
    }

    /// <summary>
    /// リーダーマークを設定
    /// </summary>
    public void SetLeaderMask(bool bLeader)
    {
        if (bLeader)
        {
            leaderMark_.SetActive(true);
            teamData_.SetLeaderSlot(slotindex);
        }
        else
        {
            leaderMark_.SetActive(false);
        }
    }

    /// <summary>
    /// 味方データ取得
    /// </summary>
    public PlayerUnitData GetUnitData() { return unitData; }


    public void OnCharacterClick()
    {
        // Ignored until InitItem has set a panel and while an animation is running.
        if(parentPanel_ == null || cloneForAnimation_ != null || bWaitEquipAnimation)
        {
            return;
        }
        // 選択枠を付けて
        SelectItem();

        parentPanel_.SelectChangeUnitBase(this); // 選択されたことを伝える
    }


    /// <summary>
    /// 選択
    /// </summary>
    public void SelectItem()
    {
        selectFrame_.SetActive(true);
        transform.FindChild("Container").FindChild("infoButton").GetComponent<UISprite>().spriteName = "info_bt_ef";
        transform.FindChild("Container").FindChild("infoButton").GetComponent<UIButton>().normalSprite = "info_bt_ef";
        if (unitData == null)
        {
            transform.FindChild("empty_select").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// リーダー変更の処理
    /// </summary>
    public void OnChangeLeader()
    {
        parentPanel_.ResetLeaderMark();
        SetLeaderMask(true);
        leaderMark_.GetComponent<TweenScale>().ResetToBeginning();
        leaderMark_.GetComponent<TweenScale>().PlayForward();
        Singleton<SoundManager>.Instance.PlayEffect(SoundManager.EFFECT_INDEX.LEADER_SETTING, false);
    }

    public int GetSlotIndex()
    {
        return slotindex;
    }

    public void OnInfoButtonClick()
    {
        // Empty slots have nothing to show.
        if(unitData == null)
        {
            return;
        }
        // The team is saved before the dialog opens; the dialog receives this slot, the team data
        // and the unit.
        parentPanel_.SaveTeam();
        GameObject dialg = Singleton<DialogManager>.Instance.AddDialog("UnitInfoPanelDlg", string.Empty, null, Dialog.Option.BLACK_MASK);
        if (dialg != null)
        {
            dialg.GetComponent<UnitInfoPanel>().SetUnitData(this, teamData_, unitData, true, null); // どのデータを使うか
        }
    }
}
