using UnityEngine;
public class LeaderSkillInfo
{
    public int id_ = 0;
    public Define.LeaderSkillType type_; // 효과 적용 대상 타입(AP/공격력/HP/시간)
    public double minValuse_ = 0.0f;        // 0레벨 때 적용 값
    public double maxValuse_ = 0.0f;        // 최대 성장 레벨 때 적용 값
    public double coolTime_ = 0.0f;        // 쿨타임 : 값이 0이면 즉발성
    public double activeTime_ = 0.0f;      // 지속 시간 : 값이 0이면 상시발동
    public string desc_; // 스킬 설명
    public string name_; // 스킬 이름

    // 리더 스킬 성장 효과 계산을 위해 참조할 컬럼
    private int currentLevel_ = 0;          // 유닛 성장 레벨
    /// <summary>
    /// This is only meaningful after SetLevel with a nonzero level.
    /// </summary>
    private double currentValue_ = 0.0f;    // 결과치 계산

    public LeaderSkillInfo()
    {

    }

    // 기체가 성장하는 레벨 값을 할당
    // 성장치 계산
    public void SetLevel(int level, UnitInfo unitinfo)
    {
        // Mathf.Lerp clamps t to 0..1, so levels past max_level+20 stay at maxValuse_. With
        // max_level 40, level 40 gives t = 40/60 ≈ 0.67, not the maximum.
        currentLevel_ = level;

        // 최대 레벨을 넘어가면서 성장치가 오르도록 최대 레벨+20 의 값을 기준으로 계산
        currentValue_ = Mathf.Lerp((float)minValuse_, (float)maxValuse_, (float)currentLevel_ / ((float)(unitinfo.max_level + 20)));
    }

    // 멀티플레이에서 리더 스킬이 적용될 결과치 값을 리턴
    public float GetCurrentValue()
    {
        // 레벨이 할당되지 않았으면 최대값 리턴
        if(currentLevel_ == 0)
        {
            // Level 0 counts as unset, so this returns maxValuse_ instead of minValuse_.
            return (float)maxValuse_;
        }

        return (float)currentValue_;
    }
}
