/*
 * Caches per-level upgrade values and upgrade prices fetched from the server, each list indexed by
 * level. RequestUpgradePrice fills the price list and, if the upgrade table has not yet arrived,
 * chains RequestUpgradeTable; that response passes its rows to SetData and marks setup complete.
 * Calling RequestUpgradeTable alone also marks setup complete. Getters answer 0 for a level past
 * the end, except GetSigenMax, which falls back to the last row.
 */
using UnityEngine;
using System.Collections.Generic;

public class UpgradeTableManager : Singleton<UpgradeTableManager>
{
    private UpgradeTableData tableData;

    private bool bSettingComplete = false;
    private bool bUpgradeTableLoaded = false;

    /// <summary>
    /// 設定が完了しているか
    /// </summary>
    /// <returns></returns>
    public bool IsSettingComplete() {
        return bSettingComplete;
    }

    protected override void OnAwake()
    {
        DontDestroyOnLoad(this);
        // The lists are created here so SetData and the price response can Clear and Add without
        // null checks.
        tableData = new UpgradeTableData();

        tableData.cost = new List<int>();
        tableData.sigenMax = new List<int>();
        tableData.sigenMin = new List<int>();
        tableData.sigenSpeed = new List<int>();
        tableData.towerMissileATK = new List<int>();
        tableData.towerHP = new List<int>();
    }

    /// <summary>
    /// 強化画面のテーブルのデータセット
    /// </summary>
    /// <param name="fieldList">フィールドリスト</param>
    public void SetData(List<APIUpgradeAllRes.Field> fieldList)
    {
        // The price list is left alone because it comes from a separate response.
        tableData.sigenMax.Clear();
        tableData.sigenMin.Clear();
        tableData.sigenSpeed.Clear();
        tableData.towerMissileATK.Clear();
        tableData.towerHP.Clear();

        // Each row supplies one level across all five lists, so row i holds level i's values.
        foreach(var data in fieldList) {
             tableData.sigenMax.Add(data.sigen_max);
             tableData.sigenMin.Add(data.sigen_min);
             tableData.sigenSpeed.Add(data.sigen_speed);
             tableData.towerMissileATK.Add(data.missile_pw);
             tableData.towerHP.Add(data.tower_hp);
        }

        Debug.Log("upgrade table ok");
    }

    /// <summary>
    /// テーブルのレベルMAXを返す
    /// </summary>
    /// <returns></returns>
    public int GetTableLevelCount()
    {
        if (tableData == null)
        {
            return 0;
        }
        return tableData.sigenMax.Count;
    }

    public int GetSigenMax(int level) {
        if (tableData.sigenMax.Count <= level) {
            // A level past the end reuses the last row, so with 5 rows level 7 returns row 4.
            return tableData.sigenMax[tableData.sigenMax.Count - 1];
        }
        return tableData.sigenMax[level];
    }

    public int GetSigenMin(int level)
    {
        if (tableData.sigenMin.Count <= level)
        {
            return 0;
        }

        return tableData.sigenMin[level];
    }

    public int GetSigenSpeed(int level)
    {
        if (tableData.sigenSpeed.Count <= level)
        {
            return 0;
        }

        return tableData.sigenSpeed[level];
    }

    public int GetTowerHP(int level)
    {
        if (tableData.towerHP.Count <= level)
        {
            return 0;
        }

        return tableData.towerHP[level];
    }

    public bool IsMax(int level) {
        // True once level reaches the number of rows, so with 5 rows levels 0 to 4 are below max
        // and 5 is max.
        return tableData.sigenMax.Count <= level;
    }

    public int GetTowerAtk(int level) {
        if( tableData.towerMissileATK.Count <= level) {
            return 0;
        }

        return tableData.towerMissileATK[level];
    }


    /// <summary>
    /// テーブルをリクエストする
    /// </summary>
    public void RequestUpgradeTable()
    {
        var request = new APIUpgradeAllReq();
        NetworkProcesser.SendProcess("upgrade_all/", request, ResponsUpgradeTable, false);
    }

    /// <summary>
    /// 強化テーブルのレスポンス
    /// </summary>
    /// <param name="respons"></param>
    private void ResponsUpgradeTable(WWW respons)
    {
        APIUpgradeAllRes response = NetworkProcesser.RecvProcess<APIUpgradeAllRes>(respons);
        // Only result 0 stores the table and sets the flags; any other result leaves the earlier
        // state in place.
        if (response.result == 0)
        {
            // 既存の処理に送る
            UpgradeTableManager.Instance.SetData(response.field);
            // bUpgradeTableLoaded tells the price response not to request this table again.
            bSettingComplete = true;
            bUpgradeTableLoaded = true;
        }
    }

    /// <summary>
    /// 強化料金テーブルのリクエスト
    /// </summary>
    public void RequestUpgradePrice()
    {
        var request = new APIPlayerUpgradePriceAllReq();
        NetworkProcesser.SendProcess("upgrade_price_all/", request, ResponsUpgradePrice, false);
    }

    /// <summary>
    /// 強化料金テーブルのレスポンス
    /// </summary>
    /// <param name="respons"></param>
    private void ResponsUpgradePrice(WWW respons)
    {

        APIPlayerUpgradePriceAllRes response = NetworkProcesser.RecvProcess<APIPlayerUpgradePriceAllRes>(respons);
        if (response.result == 0)
        {
            // 金額をセット
            tableData.cost.Clear();
            foreach (var data in response.field) {
                tableData.cost.Add(data.cost);
            }
            // When the upgrade table has not arrived yet it is requested next, and its response
            // sets the completion flag; otherwise both tables are in and the flag is set here.
            if (!bUpgradeTableLoaded)
			{ // 強化情報は読み込んでない
				RequestUpgradeTable();
			} else {
				bSettingComplete = true;
			}
        }
    }

    /// <summary>
    /// 強化料金を返す
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public int GetPrice(int level)
    {
        if (tableData.cost.Count <= level)
        {
            return 0;
        }

        return tableData.cost[level];
    }
}

/// <summary>
/// Each list is indexed by upgrade level; cost is filled by the price response and the others by
/// SetData.
/// </summary>
[System.Serializable]
public class UpgradeTableData
{
    public List<int> sigenSpeed { get; set; }   // 拠点の攻撃速度
    public List<int> sigenMax { get; set; }     // 拠点の最大攻撃力
    public List<int> sigenMin { get; set; }     // 拠点の最低攻撃力

    public List<int> towerHP { get; set; }      // タワーのHP
    public List<int> towerMissileATK { get; set; }  // ミサイル1の攻撃力

    public List<int> cost { get; set; }         // 強化に必要な資金
}
