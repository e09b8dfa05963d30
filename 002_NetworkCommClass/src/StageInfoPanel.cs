/*
 * Shows the selected stage number and a grid of reward units; InitRewardItemGrid replaces the grid
 * contents with one item per reward, ordered by rarity from highest to lowest.
 */
using UnityEngine;
using System.Collections.Generic;


public class StageInfoPanel : MonoBehaviour
{
    public GameObject rewardItemPrefab_;
    public UIGrid rewardGrid_;
    public UILabel stageIndexLabel;
    public UILabel locationName;

    // Use this for initialization
    void Start () {

        stageIndexLabel.text = Singleton<GlobalSceneDataManager>.Instance.selectStage.ToString();
    }

    public void InitRewardItemGrid(List<APIStageRewardRes.Field> rewardUnitList)
    {
        for (int i = 0; i < rewardGrid_.transform.childCount; ++i)
        {
            Destroy(rewardGrid_.GetChild(i).gameObject);
        }

        List<int> rewardlanbel = new List<int>();
        for (int i = 0; i < rewardUnitList.Count; ++i)
        {
            rewardlanbel.Add(rewardUnitList[i].reward_id);
        }
        // Sorted by RareSort, so rarity 5 comes before rarity 3; List.Sort is not stable, so the
        // order among equal rarities is not kept.
        rewardlanbel.Sort(RareSort);


        foreach (int id in rewardlanbel)
        {
            GameObject ob = NGUITools.AddChild(rewardGrid_.gameObject, rewardItemPrefab_);
            ob.GetComponent<StageRewardItemUI>().InitItem(id);
        }

        rewardGrid_.repositionNow = true;
    }

    /// <summary>
    /// Returns 1 when unit1 is less rare, placing it later, so the list ends up in descending
    /// rarity.
    /// </summary>
    private static int RareSort(int unit1, int unit2)
    {
        if (Singleton<UnitInfoManager>.Instance.GetUnitInfo(unit1).rare < Singleton<UnitInfoManager>.Instance.GetUnitInfo(unit2).rare)
        {
            return 1;
        }
        else if (Singleton<UnitInfoManager>.Instance.GetUnitInfo(unit1).rare > Singleton<UnitInfoManager>.Instance.GetUnitInfo(unit2).rare)
        {
            return -1;
        }
        return 0;
    }
}
