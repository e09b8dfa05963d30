/*
 * Shows one owned unit as an item in the team-edit inventory scroll view and turns taps, long
 * presses and drags on it into team-edit actions on its parent TeamSettingPanel.
 * InitUnitScrollItem must run first, because it stores the panel and unit data that every handler
 * checks before doing anything. A short tap goes through OnCheckBoxClick, which checks the panel's
 * current team for duplicates before asking the panel to place the unit. A press held still for
 * half a second opens the unit info dialog. Dropping the item on a team slot does both, without
 * animation. EquipSetting, UnEquipSetting and SelectAbleSetting only switch the masks and captions
 * that mark the unit as used or unselectable.
 */
using UnityEngine;
using System.Linq;

/// <summary>
/// NGUIのscrollviewで表示されるユニットを表すクラス
/// </summary>
public class TeamEditInventoryUnitItem : UIDragDropItem
{
    private const string WAKU_FORMAT = "star{0}board";
    /// <summary>
    /// The item being dragged, shared by every instance so that OnDragDropRelease can reach it; it
    /// is set only when a drag really starts.
    /// </summary>
    private static TeamEditInventoryUnitItem currentDragItem_;
    /// <summary>
    /// Time of the last accepted click, shared by all items, so a tap on any item blocks taps on
    /// every item for one second.
    /// </summary>
    private static float clickTermTimer_;

    public CharacterIconHelper iconhelper;
    /// <summary>
    /// True while the unit is placed in a team; equipped items refuse to start a drag.
    /// </summary>
    bool bEquipUnit = false;
    public GameObject newMark;
    public UILabel lvLabel;                 // レベル表示用ラベル
    public UILabel lvLabelclone;                 // レベル表示用ラベル
    public RareGradeObject rareGradeOb;     // レアリティ表示用オブジェクトへの参照
    private PlayerUnitData unitData;        // 表示対象のデータ
    public UIToggle checkBox;               // 表示を切り替えるチェックボックス
    public UISprite backgroundSprite;       // 枠
    public UILabel statusLabel;
    bool bChecked = false;

    private TeamSettingPanel parentPanel_;

    public GameObject selectFrame_;
    public UISprite dontSelectTextSprite_;
    bool bFirstCheckIgnore = true;

    private GameObject cloneForEquipAnimation_;

    protected override void OnDragDropStart()
    {
        base.OnDragDropStart();
    }
    
    protected override void Start()
    {
        base.Start();
    }

    bool bPress;
    Vector3 pressMouseposition;

    /// <summary>
    /// Clears bPress first, so the long-press check that OnPress scheduled does nothing once a drag
    /// begins.
    /// </summary>
    protected override void StartDragging()
    {
        bPress = false;
        if (bEquipUnit)
            return;

        base.StartDragging();

        currentDragItem_ = this;
    }

    protected override void OnDragDropRelease(GameObject surface)
    {
        // Runs only when the drop target carries TeamEditUnitItemForAllEdit: the target slot is
        // selected through its OnCharacterClick, then the dragged unit is placed with animation
        // off.
        TeamEditUnitItemForAllEdit draguititem = surface != null ? surface.GetComponent<TeamEditUnitItemForAllEdit>() : null;
        if (draguititem != null && currentDragItem_ != null)
        {
            draguititem.OnCharacterClick();
            currentDragItem_.OnCheckBoxClick(false);
        }

        base.OnDragDropRelease(surface);
    }

    /// <summary>
    /// アイコン初期化
    /// </summary>
    /// <param name="name">gameobjectの名前につけられる</param>
    /// <param name="parentPanel">自分の親にあたるパネルのスクリプト 親(TeamSettingPanel)へコールバックを送るやつ</param>
    /// <param name="data">データ本元</param>
    public void InitUnitScrollItem(string name, TeamSettingPanel parentPanel, PlayerUnitData data)
    {
        parentPanel_ = parentPanel;
        unitData = data;

        newMark.SetActive(false);
        // 名前付け
        gameObject.name = name;

        // 表示アイコン
        iconhelper.SetBodyTexture(data.UnitId);

        // 背景
        switch (data.GetUnitInfo().rare)
        {
            case 1:
            case 2:
            case 3:
                backgroundSprite.spriteName = string.Format(WAKU_FORMAT, 1);
                backgroundSprite.transform.FindChild("frame").GetComponent<UISprite>().spriteName = string.Format("star{0}board_front", 1);
                break;
            case 4:
                backgroundSprite.spriteName = string.Format(WAKU_FORMAT, 2);
                backgroundSprite.transform.FindChild("frame").GetComponent<UISprite>().spriteName = string.Format("star{0}board_front", 2);
                break;
            case 5:
            case 6:
                backgroundSprite.spriteName = string.Format(WAKU_FORMAT, 3);
                backgroundSprite.transform.FindChild("frame").GetComponent<UISprite>().spriteName = string.Format("star{0}board_front", 3);
                break;
        }

        lvLabel.text = "Lv" + data.Level.ToString();
        lvLabelclone.text = "Lv" + data.Level.ToString();

        // The ID is passed to IdentifyData after the mark is shown, which reports this unit to
        // NewMarkManager as seen.
        if (Singleton<NewMarkManager>.Instance.GetNewInfo(NewMarkManager.Kind.UNIT).IsNewById("" + data.UniqueID))
        {
            Debug.Log("new mark");
            newMark.SetActive(true);
            Singleton<NewMarkManager>.Instance.GetNewInfo(NewMarkManager.Kind.UNIT).IdentifyData("" + data.UniqueID);
        }

        // These children are found by name at run time, so the prefab must keep the
        // Contents/cost/Label and Contents/type_icon paths.
        transform.FindChild("Contents").FindChild("cost").FindChild("Label").GetComponent<UILabel>().text = unitData.GetUnitInfo().GetSigen().ToString();
        transform.FindChild("Contents").FindChild("type_icon").GetComponent<UISprite>().spriteName = MomoUtil.GetUnitTypeSpriteName(unitData.GetUnitInfo().type);
        rareGradeOb.InitGrade(data.GetUnitInfo().rare);
        selectFrame_.SetActive(false);
    }

    public void EquipSetting()
    {
        bEquipUnit = true;
        transform.FindChild("blackmask").gameObject.SetActive(true);
        dontSelectTextSprite_.gameObject.SetActive(true);
        dontSelectTextSprite_.spriteName = "text_select_no";
        SelectAbleSetting(false, "text_used");
        bChecked = true;
    }

    public void UnEquipSetting()
    {
        bEquipUnit = false;
        dontSelectTextSprite_.gameObject.SetActive(false);
        transform.FindChild("blackmask").gameObject.SetActive(false);
        bChecked = false;
    }

    /// <summary>
    /// 保持しているデータを返す
    /// </summary>
    /// <returns>保持しているデータ</returns>
    public PlayerUnitData GetUnitData()
    {
        return unitData;
    }
    /// <summary>
    /// スクロールがリセットされた時に呼ばれる
    /// </summary>
    private void ResetItem()
    {
        checkBox.value = false;
    }

    public void OnCharacterClick()
    {
        if (parentPanel_ == null || GetUnitData() == null)
        {
            return;
        }

        // テンポラリを保持しておく
        parentPanel_.SaveTeam();

        GameObject dialogOgj = Singleton<DialogManager>.Instance.AddDialog("UnitInfoPanelDlg", string.Empty, null, Dialog.Option.BLACK_MASK);
        if (dialogOgj != null)
        {
            dialogOgj.GetComponent<UnitInfoPanel>().SetUnitData(null, null, GetUnitData(), true, parentPanel_);
        }
    }

    /// <summary>
    /// Enabling restores full alpha and hides the caption and black mask. Disabling shows the mask
    /// and the caption sprite, and MakePixelPerfect resizes the caption to the new sprite's pixel
    /// size.
    /// </summary>
    public void SelectAbleSetting(bool bEnable, string spritename = "text_used")
    {
        if (bEnable)
        {
            transform.FindChild("Contents").GetComponent<UIWidget>().alpha = 1.0f;
            dontSelectTextSprite_.gameObject.SetActive(false);
            transform.FindChild("blackmask").gameObject.SetActive(false);
        }
        else
        {
            dontSelectTextSprite_.gameObject.SetActive(true);
            if (bEquipUnit == false)
            {
                dontSelectTextSprite_.spriteName = spritename;
            }
            else
            {
                dontSelectTextSprite_.spriteName = spritename;
            }
            dontSelectTextSprite_.MakePixelPerfect();
            transform.FindChild("blackmask").gameObject.SetActive(true);
        }
    }

    public void ShowStatus(TeamSettingPanel.INVENTORY_SORT_TYPE sortType)
    {
        switch (sortType)
        {
            // N0 prints the value with no decimals and with group separators, so 12345 shows as
            // "12,345" under a culture that uses commas. Level, rarity and recent sorting leave
            // the label empty.
            case TeamSettingPanel.INVENTORY_SORT_TYPE.ATTACK_POWER: statusLabel.text = string.Format( "ATK:{0:N0}", unitData.GetUnitInfo().GetAttackPower());  break;
            case TeamSettingPanel.INVENTORY_SORT_TYPE.HP:
                statusLabel.text = string.Format("HP:{0:N0}", unitData.GetUnitInfo().GetHP()); break;
            case TeamSettingPanel.INVENTORY_SORT_TYPE.LEVEL:
                statusLabel.text = string.Empty;  break;
            case TeamSettingPanel.INVENTORY_SORT_TYPE.RARE:
                statusLabel.text = string.Empty;  break;
            case TeamSettingPanel.INVENTORY_SORT_TYPE.SIGEN:
                statusLabel.text = string.Format("{0}", unitData.GetUnitInfo().GetSigen()); break;
            case TeamSettingPanel.INVENTORY_SORT_TYPE.RECENT:
                statusLabel.text = string.Empty;  break;
        }
    }

    public void OnClick()
    {
        if (unitData == null)
        {
            return;
        }

        // Taps less than 1.0 s after the last accepted tap on any item are dropped: at Time.time
        // 10.4 after a tap at 10.0, nothing happens.
        if (Time.time - clickTermTimer_ < 1.0f)
        {
            return;
        }
        clickTermTimer_ = Time.time;
        OnCheckBoxClick();
        // Clearing bPress stops a pending long-press check from also opening the info dialog after
        // a tap.
        bPress = false;
    }



    public void OnPress(bool bpress)
    {
        if (unitData == null)
        {
            return;
        }

        bPress = bpress;
        if (bpress)
        {
            // Clears earlier scheduled calls, so only the press that just began leads to a check
            // 0.5 s later.
            CancelInvoke();
            pressMouseposition = Input.mousePosition;
            Invoke("InvokeShowUnitInfo", 0.5f);
        }
    }

    private void InvokeShowUnitInfo()
    {
        // The movement allowance grows with screen width from a 960-pixel base: on a 1920-wide
        // screen the pointer may move less than 60 pixels and still count as held.
        float wrateash = Screen.width / 960.0f;

        if (bPress && Vector3.Distance(Input.mousePosition, pressMouseposition) < 30.0f * wrateash)
        {
            OnCharacterClick();
        }
    }

	/// <summary>
	/// The first loop rejects a unit whose unique ID is already in the team. The second rejects a
	/// second copy of the same kind of unit, except when the slot being changed already holds that
	/// kind, which lets one copy replace another. Both rejections show a dialog and clear the
	/// panel's slot selection.
	/// </summary>
	public void OnCheckBoxClick(bool bAnimation = true)
    {
        if (parentPanel_ == null || unitData == null)
        {
            return;
        }

        // teameditの場合
        foreach (long psblUnitId in parentPanel_.GetCheckedUnitList())
        {
            if (psblUnitId == unitData.UniqueID)
            {
                Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "グループに編成済みのお仲間ダゾ", null, Dialog.Option.BLACK_MASK);
                parentPanel_.UnSelectChangeUnitBase();
                return;
            }
        }

        {
            // 同じ種類のキャラクターは編成できない
            // 同じ場所にチェックされる分は消さない
            foreach (long psblUnitId2 in parentPanel_.GetCheckedUnitList())
            {
                if (Singleton<UserInfoManager>.Instance.GetMyInventoryUnit(psblUnitId2).UnitId == unitData.UnitId)
                {
                    if (parentPanel_.GetCurrentChangeUnitBase() != null)
                    {
                        if (parentPanel_.GetCurrentChangeUnitBase().GetUnitData() != null)
                        {
                            if (parentPanel_.GetCurrentChangeUnitBase().GetUnitData().UnitId == unitData.UnitId)
                            {
                                continue;
                            }
                        }
                    }

                    Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "同じグループに同じお仲間を２人以上いれることは出来ないゾ", null,
                                     Dialog.Option.BLACK_MASK);
                    parentPanel_.UnSelectChangeUnitBase();
                    return;
                }
            }


            // 街頭の場合
            parentPanel_.OnChangeTeamUnit(this, bAnimation);
        }
    }

    // teamedit 편성 애니메이션을 위한 함수
    public void EquipAnimation(Transform parent, Vector3 to)
    {
        // The clone is a copy of this whole item under the given parent, placed at the item's
        // world position so that it starts where the item is.
        cloneForEquipAnimation_ = (GameObject)(NGUITools.AddChild(parent.gameObject, gameObject));
        cloneForEquipAnimation_.transform.position = transform.position;
        TweenAlpha tweenalpha = cloneForEquipAnimation_.AddComponent<TweenAlpha>();
        // The fade begins 0.2 s after play and lasts 0.2 s, so the clone is invisible by about 0.4
        // s, while the move takes 0.3 s.
        tweenalpha.from = 1.0f;
        tweenalpha.to = 0.0f;
        tweenalpha.delay = 0.2f;
        tweenalpha.duration = 0.2f;
        tweenalpha.Play();

        
        cloneForEquipAnimation_.transform.TweenPosition()
           .SetEndValue(to)
           .SetDuration(0.3f)
           .SetEasing( DaikonForge.Tween.TweenEasingFunctions.Linear )
           .Play();
        // The clone is destroyed 1.0 s after the start, after both tweens have ended. Only the
        // latest clone is kept in the field.
        Invoke("InvokeEquipAnimationComplete", 1.0f );
    }

    private void InvokeEquipAnimationComplete()
    {
        Destroy(cloneForEquipAnimation_);
    }

}
