/*
 * Draggable inventory slot on the combine screen that stands for one owned unit or a stack of
 * units shown under its first unit. It remembers which of its units have been checked, that is
 * handed to the combine container by click or by drop, and shows how many remain. A click or drag
 * offers the first unchecked unit, while holding the press for half a second without moving opens
 * the info dialog. Equipped slots can be neither chosen nor dragged, and a slot whose units are
 * all removed destroys itself.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// inventory item for combine unit
/// </summary>
public class InventoryUnitForCombine : UIDragDropItem {
    public UITexture uitexture;
    public UILabel levelLabel;
    public UILabel nameLabel;

    /// <summary>
    /// All units this slot stands for; element 0 supplies the photo, level, rarity and info dialog.
    /// </summary>
    List<PlayerUnitData> unitDataList;

    public GameObject unitCountSet;
    public CombineUnitItem combineUnitItem;

    public RareGradeObject rareOb;


    //option objects
    public GameObject equipedMark;
    public GameObject selectMark;

    public GameObject[] ondragDisableObjectList;

    /// <summary>
    /// Press state and screen position at press time, read by the delayed long-press check.
    /// </summary>
    bool bPress;
    Vector3 pressMouseposition;
    public UISprite typeIcon;
    public UILabel costLabel;

    void Start() {

    }

    /// <summary>
    /// Units already handed to the combine container, a subset of unitDataList; the count label
    /// shows the difference, so 3 units with 1 checked shows 2.
    /// </summary>
    List<PlayerUnitData> unitCombineCheckedList = new List<PlayerUnitData>();


    /// <summary>
    /// Clearing bPress stops a pending long press from opening the info dialog once a drag begins;
    /// equipped slots never start dragging.
    /// </summary>
    protected override void StartDragging() {
        bPress = false;
        if (equipedMark.activeSelf) {
            return;
        }
        base.StartDragging();
    }


    /// <summary>
    /// Single-unit setup: the count label stays hidden and the equipped mark follows bEquip, which
    /// blocks clicks and drags.
    /// </summary>
    public void InitInventoryUnit(PlayerUnitData data, bool bEquip = false) {
        unitDataList = new List<PlayerUnitData>();
        unitDataList.Add(data);
        uitexture.GetComponent<CharacterIconHelper>().SetBodyTexture(data.UnitId);
        levelLabel.text = string.Format("Lv.{0}", data.Level);
        rareOb.InitGrade(Singleton<UnitInfoManager>.Instance.GetUnitInfo(unitDataList[0].UnitId).rare);

        unitCountSet.gameObject.SetActive(false);
        selectMark.SetActive(false);

        typeIcon.spriteName = MomoUtil.GetUnitTypeSpriteName(data.GetUnitInfo().type);

        costLabel.text = data.GetUnitInfo().GetSigen().ToString();

        //set background 
        var rare = Singleton<UnitInfoManager>.Instance.GetUnitInfo(unitDataList[0].UnitId).rare;
        // Rarity 1 to 3 uses the first board, 4 the second and 5 or 6 the third; any other value
        // keeps the prefab's background.
        switch (rare) {
            case 1:
            case 2:
            case 3:
                transform.FindChild("Contents").FindChild("background").GetComponent<UISprite>().spriteName = string.Format("star{0}board", 1);
                break;
            case 4:
                transform.FindChild("Contents").FindChild("background").GetComponent<UISprite>().spriteName = string.Format("star{0}board", 2);
                break;
            case 5:
            case 6:
                transform.FindChild("Contents").FindChild("background").GetComponent<UISprite>().spriteName = string.Format("star{0}board", 3);
                break;

        }

        if (bEquip) {
            equipedMark.SetActive(true);
        } else {
            equipedMark.SetActive(false);
        }
    }

    /// <summary>
    /// Stack setup: the list is kept by reference, so RemoveUnit changes the caller's list too, and
    /// it must hold at least one unit. The equipped mark is not touched here.
    /// </summary>
    public void InitInventoryUnit(List<PlayerUnitData> dataList) {
        unitDataList = dataList;
        uitexture.mainTexture = UnitPhoto.GetProfilePhoto(unitDataList[0].UnitId);
        levelLabel.text = string.Format("Lv.{0}", unitDataList[0].Level);
        unitCountSet.transform.FindChild("Label").GetComponent<UILabel>().text = unitDataList.Count.ToString();

        rareOb.InitGrade(Singleton<UnitInfoManager>.Instance.GetUnitInfo(unitDataList[0].UnitId).rare);

        var rare = Singleton<UnitInfoManager>.Instance.GetUnitInfo(unitDataList[0].UnitId).rare;
        switch (rare) {
            case 1:
            case 2:
            case 3:
                transform.FindChild("Contents").FindChild("background").GetComponent<UISprite>().spriteName = string.Format("star{0}board", 1);
                break;
            case 4:
                transform.FindChild("Contents").FindChild("background").GetComponent<UISprite>().spriteName = string.Format("star{0}board", 2);
                break;
            case 5:
            case 6:
                transform.FindChild("Contents").FindChild("background").GetComponent<UISprite>().spriteName = string.Format("star{0}board", 3);
                break;

        }

        // Only hides the count for a single unit; for larger stacks the count object keeps its
        // current active state.
        if (dataList.Count <= 1) {
            unitCountSet.gameObject.SetActive(false);
        }

        selectMark.SetActive(false);
    }

    public void SetLinkCombineUnit(CombineUnitItem item) {
        combineUnitItem = item;
    }

    public void RemoveUnit(PlayerUnitData data) {
        unitDataList.Remove(data);
        unitCombineCheckedList.Remove(data);
        unitCountSet.transform.FindChild("Label").GetComponent<UILabel>().text = (unitDataList.Count - unitCombineCheckedList.Count).ToString();
        //check count
        if (unitDataList.Count == 0) {
            //this unit is combine
            Destroy(this.gameObject);
        }
    }

    public void OnInfoButtonClick() {

        //show unit info popup
        var unitInfoPanelObject = Singleton<DialogManager>.Instance.AddDialog("UnitInfoPanelDlg", string.Empty, null, Dialog.Option.BLACK_MASK);
        if (unitInfoPanelObject != null) {
            unitInfoPanelObject.GetComponent<UnitInfoPanel>().SetUnitData(null, null, unitDataList[0], true, Singleton<CombineUnitSceneManager>.Instance.mainPanel);
        }
    }



    public void UnSelectCombineUnit(PlayerUnitData unitdata) {
        unitCombineCheckedList.Remove(unitdata);
        unitCountSet.transform.FindChild("Label").GetComponent<UILabel>().text = (unitDataList.Count - unitCombineCheckedList.Count).ToString();
        // The select mark stays on while any unit of the stack is still checked.
        if (unitCombineCheckedList.Count == 0) {
            selectMark.SetActive(false);
        }
    }

    /// <summary>
    /// チェックされていない、合成に使用可能なユニットの取得
    /// </summary>
    public PlayerUnitData GetCombineAbleUnitData() {
        // Returns the first unit in list order that is not checked; with units [A, B, C] and A
        // checked this is B. Null and an error log when all are checked.
        PlayerUnitData data = null;

        for (int i = 0; i < unitDataList.Count; i++) {
            if (!unitCombineCheckedList.Contains(unitDataList[i])) {
                data = unitDataList[i];
                break;
            }
        }
        if (data == null) {
            CLog.Log("combine data is null, maybe all checkd.", CLog.LEVEL.ERROR);
            return null;
        } else {
            return data;
        }
    }

    public PlayerUnitData GetUnitDataMain() {
        if (unitDataList.Count == 0) {
            CLog.Log("unitDataList is null.", CLog.LEVEL.ERROR);
            return null;
        } else {
            return unitDataList[0];
        }
    }

    public void OnPress(bool bpress) {
        bPress = bpress;

        if (bpress) {
            // CancelInvoke drops any earlier scheduled check on this component, so only the latest
            // press can open the info dialog; releasing sets bPress false and the scheduled check
            // then does nothing.
            CancelInvoke();
            pressMouseposition = Input.mousePosition;
            Singleton<CombineUnitSceneManager>.Instance.currentSelectInventoryUnitItem = this;
            Invoke("InvokeShowUnitInfo", 0.5f);
        }
    }

    void InvokeShowUnitInfo() {

        // The 30 pixel move tolerance scales with screen width against 960; on a 1920 wide screen
        // it becomes 60 pixels.
        float ratio = (float)Screen.width / (float)960;
        Debug.Log(ratio);
        Debug.Log(Vector3.Distance(Input.mousePosition, pressMouseposition));
        if ((bPress) && (Vector3.Distance(Input.mousePosition, pressMouseposition) < 30 * ratio)) {
            OnInfoButtonClick();
        }
    }

    public void EquipSetting() {

    }

    public void OnClick() {

        // A click cancels any pending long press; equipped slots ignore clicks.
        bPress = false;
        if (equipedMark.activeSelf) {
            return;
        }


        PlayerUnitData data = GetCombineAbleUnitData();

        // If the container refuses the unit and this slot holds a single unit, the container is
        // asked to uncheck that unit; on success the unit is marked checked here.
        if (!Singleton<CombineUnitSceneManager>.Instance.combineUnitContainer.SetCombineUnit(this, data)) {
            //this unit is combine
            if (unitDataList.Count == 1) {
                Singleton<CombineUnitSceneManager>.Instance.combineUnitContainer.UnCheckedCombineUnit(unitDataList[0]);
            }
        } else {
            Debug.Log(data.UniqueID);
            unitCombineCheckedList.Add(data);
            unitCountSet.transform.FindChild("Label").GetComponent<UILabel>().text = (unitDataList.Count - unitCombineCheckedList.Count).ToString();
        }

        if (unitCombineCheckedList.Count > 0) {
            selectMark.SetActive(true);
        }

        if (unitCombineCheckedList.Count == unitDataList.Count) {

            Debug.Log("toggle");
        }
    }

    /// <summary>
    /// Hides the listed objects while dragging; ResetItem shows them again after a drop.
    /// </summary>
    void SetDragStateItem() {
        foreach (var item in ondragDisableObjectList) {
            item.SetActive(false);
        }
    }

    void ResetItem() {
        foreach (var item in ondragDisableObjectList) {
            item.SetActive(true);
        }
    }

    protected override void OnDragDropStart() {

        // Depends on OnPress having set the current item; when it has no unchecked unit left, the
        // dragged object is destroyed and the drag does not start.
        if ((Singleton<CombineUnitSceneManager>.Instance.currentSelectInventoryUnitItem.GetCombineAbleUnitData() == null)) {
            Destroy(this.gameObject);
            return;
        }

        base.OnDragDropStart();
        Debug.Log(this.gameObject);
        SetDragStateItem();
    }

    protected override void OnDragDropRelease(GameObject surface) {
        // A target already at max level shows a notice and ends the drop without placing anything.
        if (Singleton<CombineUnitSceneManager>.Instance.combineUnitContainer.IsCombineTargetLevelMax(Singleton<CombineUnitSceneManager>.Instance.currentSelectInventoryUnitItem.GetCombineAbleUnitData().UnitId)) {
            Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "レベルがMAXだゾ");
            base.OnDragDropRelease(surface);
            return;
        }
        Debug.Log(surface);
        CombineUnitItem item = surface != null ? surface.GetComponent<CombineUnitItem>() : null;
        // Dropping on a combine unit item empties it, places the current item's first unchecked
        // unit there, and marks that unit checked.
        if (item != null) {

            if (Singleton<CombineUnitSceneManager>.Instance.currentSelectInventoryUnitItem.GetCombineAbleUnitData() != null) {
                item.SetEmpty();
                item.SetCombineUnit(Singleton<CombineUnitSceneManager>.Instance.currentSelectInventoryUnitItem, Singleton<CombineUnitSceneManager>.Instance.currentSelectInventoryUnitItem.GetCombineAbleUnitData());
                Singleton<CombineUnitSceneManager>.Instance.currentSelectInventoryUnitItem.CheckCombineUnit();
            }

        }
        base.OnDragDropRelease(surface);

        ResetItem();
    }

    /// <summary>
    /// Same bookkeeping as a successful click, used after a drop has already placed the unit in the
    /// container.
    /// </summary>
    public void CheckCombineUnit() {
        PlayerUnitData data = GetCombineAbleUnitData();
        unitCombineCheckedList.Add(data);
        Debug.Log(data.UniqueID);
        unitCountSet.transform.FindChild("Label").GetComponent<UILabel>().text = (unitDataList.Count - unitCombineCheckedList.Count).ToString();
        selectMark.SetActive(true);

        if (unitCombineCheckedList.Count == unitDataList.Count) {

            Debug.Log("toggle");
        }
    }


}
