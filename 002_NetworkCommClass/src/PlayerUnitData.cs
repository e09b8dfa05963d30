/*
 * Serializable record of one owned unit: unique id, unit id, exp, level and special compose count,
 * plus a UnitInfoForBattle built on demand. GetUnitInfo builds that info on first use from
 * UnitInfoManager's entry for the unit id, using the level and compose count at that moment, and
 * caches it. Later changes to Level or SpecialComposeCount leave the cached info as it is unless
 * SetUnitInfo replaces it.
 */
using System;

[Serializable]
public class PlayerUnitData
{
	//모든 유닛 마다 가질 수 있는 유니크 아이디
	private long uniqueId_;
	private int unitId_;
	//각 unitUid 당 얻은 경험치
	private int exp_;
	//각 유닛 uid당 레벨
	private int level_;
	private int specialComposeCount_;
	private UnitInfoForBattle unitInfo_;

	public PlayerUnitData() {

	}

	public PlayerUnitData(long uniqueId, int unitId, int exp, int level, int spComposeCount) {
		uniqueId_ = uniqueId;
		unitId_ = unitId;
		exp_ = exp;
		level_ = level;
		specialComposeCount_ = spComposeCount;
	}
	public int UnitId
	{
		get{ return unitId_; }
		set{ unitId_ = value; }
	}
	public int Exp
	{
		get{ return exp_; }
		set{ exp_ = value; }
	}
	public int Level
	{
		get{ return level_; }
		set{ level_ = value; }
	}

	public long UniqueID
	{
		get { return uniqueId_; }
		set { uniqueId_ = value; }
	}

	public int SpecialComposeCount
	{
		get{ return specialComposeCount_; }
		set{ specialComposeCount_ = value; }
	}

	public void SetUnitInfo(UnitInfoForBattle info)
	{
		unitInfo_ = info;
	}

	public bool IsMaxLevel()
	{

		// Each special compose raises the cap by 5. With max_level 50 and 2 composes the cap is
		// 60, so level 60 returns true.
		return level_ >= GetUnitInfo ().max_level + specialComposeCount_*5;
	}

	public bool IsMasterUnit()
	{
		return GetUnitInfo ().IsMasterUnit ();
	}

#region Get Line
	public UnitInfoForBattle GetUnitInfo () {
		if (this.unitInfo_ == null) {
			this.unitInfo_ = new UnitInfoForBattle(Singleton<UnitInfoManager>.Instance.GetUnitInfo (unitId_));
			this.unitInfo_.SetUserData(level_, specialComposeCount_,1);
			return this.unitInfo_;
		} else {
			return this.unitInfo_;
		}
	}
	#endregion
}
