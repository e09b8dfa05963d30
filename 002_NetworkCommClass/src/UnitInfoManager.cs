/*
 * Holds unit master data, the level experience table and the composition tables, and computes the
 * experience a material unit gives. SetUnitInfo fills a dictionary keyed by unit id and a matching
 * list that GetUnitInfoJsonData hands out, and ReloadUnitJsonData rebuilds the dictionary from
 * that list. IsSettingComplete turns true only after SetUnitInfo has run, and composition lookups
 * answer 0 for any key not loaded.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ユニット情報の管理クラス
/// </summary>
public class UnitInfoManager : Singleton<UnitInfoManager> {
	/** ユニット情報管理　*/
	private Dictionary<int, UnitInfo> unitInfoList_ = new Dictionary<int, UnitInfo>();	// ユニット情報のリスト

	/// <summary>
	/// ユニットIDのリストを返す
	/// </summary>
	/// <returns>ユニットIDのリスト</returns>
	public List<int> GetUnitIdList() {
		// The keys are copied, so callers can change the returned list without touching the
		// dictionary; no sort by id is applied.
		List<int> results = new List<int>(unitInfoList_.Keys);
		return results;
	}

    /// <summary>
    /// Holds the accepted units in input order, so the data can be returned as a UnitInfoList and
    /// later replayed by ReloadUnitJsonData.
    /// </summary>
    private UnitInfoList unitDataForJsonDeserialize_;
    
    public void SetUnitInfo(UnitInfo[] data) {
        if(unitInfoList_ == null) {
            unitInfoList_ = new Dictionary<int, UnitInfo>();
        }

        unitDataForJsonDeserialize_ = new UnitInfoList();
        unitDataForJsonDeserialize_.unitInfoList = new List<UnitInfo>();
        unitInfoList_.Clear();

		for (int i = 0; i < data.Length; i++) {
			// When a unit id repeats, the first entry wins and later ones are logged and left out
			// of both containers; ids 5, 7, 5 store only the first 5 and 7.
			if(unitInfoList_.ContainsKey(data[i].unit_id)) {
				Debug.LogError("unit id is duplicate : "+ data[i].unit_id);
				continue;
			}
            unitInfoList_.Add(data[i].unit_id, data[i]);
            unitDataForJsonDeserialize_.unitInfoList.Add(data[i]);
		}

		bSettingComplete = true;
    }

    //経験値のテーブル

    /// <summary>
    /// ユニットのレベル上限テーブルをセットする
    /// </summary>
    /// <param name="table">経験値のテーブル</param>
    public void SetUnitExpTable(List<int> table) {
        // Clearing the old list also empties it for any caller still holding it from
        // GetUnitExpTable; the new list is kept by reference, not copied.
        if(unitExpTable_ != null) {
            unitExpTable_.Clear();
        }

        unitExpTable_ = table;
    }

    /// <summary>
    /// 経験値テーブルを取得する
    /// </summary>
    /// <returns></returns>
    public List<int> GetUnitExpTable() {
        return unitExpTable_;
    }

    private List<int> unitExpTable_;

    /// <summary>
    /// 経験値とから現在のレベルを取得する
    /// </summary>
    /// <returns></returns>
    public int GetUnitLevel(int exp) {
        // Each entry is the experience threshold of the next level, and the result is the index of
        // the first threshold greater than exp: with table 0, 100, 300, exp 100 gives 2 and exp 50
        // gives 1.
        for (int i = 0; i < unitExpTable_.Count; i++) {
            if(unitExpTable_[i] > exp) {
                return i;
            }
        }

        // Experience at or above every threshold caps at the last index, 2 in the example above;
        // an empty table gives -1.
        return unitExpTable_.Count -1;
    }


	private bool bSettingComplete = false;
	/// <summary>
	/// 設定が完了しているかを確認
	/// </summary>
	/// <returns>true : 完了 / false: 完了していない</returns>
	public bool IsSettingComplete() {
		return bSettingComplete;
	}

    public UnitInfoList GetUnitInfoJsonData() {
        return unitDataForJsonDeserialize_;
    }

    /// <summary>
    /// Must run after SetUnitInfo has built the list, which holds one entry per unit id, so
    /// re-adding its entries restores the dictionary that call left.
    /// </summary>
    public void ReloadUnitJsonData() {
        unitInfoList_.Clear();

        foreach(var unitInfo in unitDataForJsonDeserialize_.unitInfoList) {
            unitInfoList_.Add(unitInfo.unit_id, unitInfo);
        }
    }

    protected override void OnAwake() {
		DontDestroyOnLoad(this);
		unitInfoList_ = new Dictionary<int, UnitInfo>();
	}

	/// <summary>
	/// ユニット情報を返す
	/// </summary>
	/// <param name="id">ユニットID</param>
	/// <returns>ユニット情報</returns>
	public UnitInfo GetUnitInfo(int id) {
		if(!unitInfoList_.ContainsKey(id)) {
			return null;
		}
		return unitInfoList_[id];
	}

    private UnitCompositionMasterData unitCompositionMasterData_ = new UnitCompositionMasterData();

    /// <summary>
    /// 合成テーブル(SC回数UPテーブル)を格納する
    /// </summary>
    public void SetCompositionMasterDataScPercent(List<APICompositionScPercentAllRes.Field> fieldList) {
        unitCompositionMasterData_.SetScPercentTable(fieldList);
    }

    /// <summary>
    /// 合成テーブル(レア度別基準経験値テーブル)を格納する
    /// </summary>
    public void SetCompositionMasterDataRareExp(List<APICompositionRareExpAllRes.Field> fieldList) {
        unitCompositionMasterData_.SetRareExpTable(fieldList);
    }

    /// <summary>
    /// 素材ユニットから取れる経験値を計算する
    /// </summary>
    /// <returns>獲得経験値</returns>
    /// <param name="materialUnitData">素材ユニットデータ</param>
    /// <param name="eventRate">イベントによる、合成経験値UPを行いたいとき、100%で２倍になるようなレート</param>
    public int GetCompositionExp(PlayerUnitData materialUnitData
                               , int eventRate = 0) {
        if(materialUnitData == null) {
            return 0;
        }

        float rareExp       = unitCompositionMasterData_.GetRareExp(materialUnitData.GetUnitInfo().rare); // レア度基準経験値(テーブルの値) これが A
        int   rangerLvExp   = Mathf.RoundToInt(materialUnitData.Exp * 0.5f); // レベル換算経験値
        // The table holds a whole percent for the material's special composition count, turned
        // here into a fraction such as 10 to 0.1; a rarity or count missing from its table adds 0.
        float scCountExpRate  = unitCompositionMasterData_.GetScExpUpPercent(materialUnitData.SpecialComposeCount) * 0.01f;

        Debug.Log("rare Exp : " + rareExp);
        Debug.Log("rangerLvExp : " + rangerLvExp);
        Debug.Log("scCountExpRate : " + scCountExpRate);

        // Worked example: rarity value 100, material Exp 60 giving 30, and 10 percent give (100 +
        // 30) × 1.1 = 143.
        int result = Mathf.RoundToInt( ( rareExp + rangerLvExp ) * ( 1.0f + scCountExpRate));

        Debug.Log("result exp : " + result);
        Debug.Log("event  exp : " + Mathf.RoundToInt(result * ( 1.0f + eventRate * 0.01f) ));

        // eventRate is a percent bonus on the already rounded result, so 100 doubles it and 143
        // becomes 286, while 0 leaves it unchanged.
        return Mathf.RoundToInt(result * ( 1.0f + eventRate * 0.01f) );
    }

    public int GetScStatusUpPercent(int scCount) {
        return unitCompositionMasterData_.GetScStatusUpPercent(scCount);
    }

    public int GetScExpUpPercent(int scCount) {
        return unitCompositionMasterData_.GetScExpUpPercent(scCount);
    }
}

class UnitCompositionMasterData {
    private Dictionary<int, int> scStatusUpPercentTable_;
    private Dictionary<int, int> scExpUpPercentTable_;

    public UnitCompositionMasterData() {
    }

    public void SetScPercentTable(List<APICompositionScPercentAllRes.Field> fieldList) {
        if(scStatusUpPercentTable_ == null) {
            scStatusUpPercentTable_ = new Dictionary<int, int>();
        }
        else {
            scStatusUpPercentTable_.Clear();
        }

        if(scExpUpPercentTable_ == null) {
            scExpUpPercentTable_ = new Dictionary<int, int>();
        } 
        else {
            scExpUpPercentTable_.Clear();
        }

        // One field list feeds both tables under the same sc_count key; a repeated sc_count makes
        // Dictionary.Add throw, leaving the tables partly filled.
        for(int i = 0; i < fieldList.Count; i++) {
            scStatusUpPercentTable_.Add(fieldList[i].sc_count, fieldList[i].ability_percent);
            scExpUpPercentTable_.Add(fieldList[i].sc_count, fieldList[i].composition_percent);
        }
    }

    public void SetRareExpTable(List<APICompositionRareExpAllRes.Field> fieldList) {
        if(rareExpTable_ == null) {
            rareExpTable_ = new Dictionary<int, int>();
        }
        else {
            rareExpTable_.Clear();
        }

        for(int i = 0; i < fieldList.Count; i++) {
            rareExpTable_.Add(fieldList[i].rare, fieldList[i].exp);
        }
    }

    private Dictionary<int, int> rareExpTable_;

    public int GetRareExp(int rare) {
        if(rareExpTable_ == null || !rareExpTable_.ContainsKey(rare)) {
            return 0;
        }

        return rareExpTable_[rare];
    }

    public int GetScStatusUpPercent(int scCount) {
        if(scStatusUpPercentTable_ == null || !scStatusUpPercentTable_.ContainsKey(scCount)) {
            return 0;
        }

        return scStatusUpPercentTable_[scCount];
    }

    public int GetScExpUpPercent(int scCount) {
        if(scExpUpPercentTable_ == null || !scExpUpPercentTable_.ContainsKey(scCount)) {
            return 0;
        }

        return scExpUpPercentTable_[scCount];
    }
}
