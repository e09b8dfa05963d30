/*
 * Tracks a team's resource, which grows over time up to a cap for each grade and is spent to raise
 * the grade. A higher grade raises both the cap and the growth speed. InitSigenManager stores the
 * limits and calls Setting, which builds the cap and cost tables. Update only accumulates after
 * that, and only while the manager is not stopped. The value is kept as a float and reported
 * truncated to an int.
 */
using UnityEngine;

public class SigenManager : MonoBehaviour {

	/// <summary>
	/// Seven upgrades give grades 0 to 7, so the cap table has 8 entries and the cost table has 7.
	/// </summary>
	private const int MAX_UPGRADE = 7;
	private float SigenSpeedUpgradeValue = 0;

	public float currentSigenSpeed_ = 2.0f;
	private float SigenSpeedMax_ = 2.0f;
    private float SigenFloat_ = 0;
    private int SigenGrade_ = 1;

    private bool bSigenUpdate = true;


    private int[] SigenMaxTable_ = null;
    private int[] SigenUpgradeTable_ = null;

    bool bSettingComplete = false;

    SigenUpgradeButton upgradeButton_ = null;

    float sigenSpeed_;
    int sigenMin_;
    int sigenMax_;

	UnitManager teamManager_;

    void Start()
    {
    }

    /// <summary>
    /// Must run before the getters or Update do anything useful; IsSettingComplete reports whether
    /// it has run.
    /// </summary>
    public void InitSigenManager(UnitManager team, float sigenspeed, int sigenmin, int sigenmax)
    {
		teamManager_ = team;
        sigenSpeed_ = sigenspeed;
        sigenMin_ = sigenmin;
        sigenMax_ = sigenmax;

        Debug.Log("sigen min " + sigenMin_ + " sigen max " + sigenMax_);


        Setting();
    }
    private void Setting()
    {
        SigenFloat_ = 0;
        SigenSpeedMax_ = sigenSpeed_;
        // Speed starts at two thirds of the configured speed, and each of the 7 upgrades adds a
        // seventh of the missing third. For 3.0, the start is 2.0001 and each step is about
        // 0.1428.
        currentSigenSpeed_ = SigenSpeedMax_ - SigenSpeedMax_ * 0.3333f;
        SigenSpeedUpgradeValue = SigenSpeedMax_ * 0.3333f / MAX_UPGRADE;
        SigenGrade_ = 0;

        InitSigenTable(sigenMin_, sigenMax_);

        bSettingComplete = true;
    }

    public void Reset()
    {
        Setting();
    }

    public void RegistUpgradeButton(SigenUpgradeButton button)
    {
        upgradeButton_ = button;
    }

    public bool IsSettingComplete()
    {
        return bSettingComplete;
    }

    /// <summary>
    /// 자원 최대치 테이블을 초기화 시키는 
    /// </summary>
    private void InitSigenTable(int min, int max)
    {
        SigenMaxTable_ = new int[MAX_UPGRADE + 1];


        // Traced with min 100 and max 300: step is 28.57, floorStep is 20, and the 60 left over
        // gives six +10 bumps, one every rateValue of 1 grade. The caps become 100, 130, 160, 190,
        // 220, 250, 280, 300.
        int different = max - min;


        float step = different / (float)MAX_UPGRADE;
        float floorStep = step - step % 10;
        float floorstepValue = floorStep * MAX_UPGRADE;
        float floorDifferent = different - floorstepValue;
        int stepCount = (int)(floorDifferent / 10);
        float rateValue = MAX_UPGRADE / (float)(stepCount + 1);
        Debug.Log(stepCount);

        int temp = 0;
        float curValue = rateValue;

        for (int i = 0; i <= MAX_UPGRADE; ++i)
        {
            SigenMaxTable_[i] = (min + (int)(floorStep * i) + temp * 10);
            // A grade gets the +10 bump when the running curValue rounds to it, until stepCount
            // bumps have been placed.
            if ((int)Mathf.RoundToInt(curValue) == i && temp < stepCount)
            {
                SigenMaxTable_[i] += 10;
                ++temp;
                curValue += rateValue;
            }
        }

        SigenUpgradeTable_ = new int[MAX_UPGRADE];


        // The first cost is 40% of the grade-0 cap, rounded down to tens; a cap of 100 gives 40.
        int i_0 = (int)(SigenMaxTable_[0] / 2.5f);
        i_0 -= i_0 % 10;
        SigenUpgradeTable_[0] = i_0;

        for (int i = 1; i < MAX_UPGRADE; ++i)
        {

            // Costs then alternate +10 and +20: 40, 50, 70, 80, 100, 110, 130.
            if (i % 2 == 0)
            {
                SigenUpgradeTable_[i] = SigenUpgradeTable_[i - 1] + 20;
            }
            else
            {
                SigenUpgradeTable_[i] = SigenUpgradeTable_[i - 1] + 10;
            }
        }
    }


    void Update()
    {

        if (!bSettingComplete)
            return;

        if (false == bSigenUpdate)
            return;

        SigenFloat_ += Time.deltaTime * currentSigenSpeed_;
        // Growth stops at the current grade's cap.
        if (SigenFloat_ > SigenMaxTable_[SigenGrade_])
        {
            SigenFloat_ = SigenMaxTable_[SigenGrade_];
        }
    }

    public void Stop()
    {
        bSigenUpdate = false;
    }

    public void Resume()
    {
        bSigenUpdate = true;
    }

    public int GetCurrentSigen()
    {
        return (int)SigenFloat_;
    }

    public int GetMaxSigen()
    {
        return SigenMaxTable_[SigenGrade_];
    }

    public int GetCurrentSigenLevel()
    {
        return SigenGrade_ + 1;
    }

    public float CurrentSigenRate()
    {
        // Returns exactly 1 when the truncated value reaches the cap; otherwise it gives the plain
        // ratio, such as 65/130 = 0.5.
        if((int)SigenFloat_ == SigenMaxTable_[SigenGrade_])
        {
            return 1;
        }
        return SigenFloat_ / SigenMaxTable_[SigenGrade_];
    }

    public bool SigenUpgrade()
    {
        if (IsSigenUpgradeable() == false)
            return false;

        // The cost is read at the old grade, before the increment below; the cap rises but the
        // value is not refilled.
        SigenFloat_ -= SigenUpgradeTable_[SigenGrade_];
        currentSigenSpeed_ += SigenSpeedUpgradeValue;
        if (currentSigenSpeed_ > SigenSpeedMax_)
        {
            currentSigenSpeed_ = SigenSpeedMax_;
        }

        ++SigenGrade_;
        Debug.Log("upgrade current sigen  " + SigenMaxTable_[SigenGrade_]);
        Debug.Log(teamManager_.gameObject.name);
        if (upgradeButton_ != null)
            upgradeButton_.UpgradeProcess();

        if (teamManager_.GetTowerUnit() != null)
        {
            GameObject go = teamManager_.GetTowerUnit().gameObject;
            if (go != null)
            {
                // The tower receives the new 1-based level.
                go.transform.FindChild("Animation").GetComponent<TowerController>().IncreaseLevelTower(GetCurrentSigenLevel());
            }
        }

        return true;
    }

    public bool IsSigenUpgradeable()
    {
        if(IsSigenMaxGrade())
        {
            return false;
        }

        // The truncated value is compared, so 39.9 cannot pay a cost of 40.
        if(SigenUpgradeTable_[SigenGrade_] > (int)SigenFloat_)
        {
            return false;
        }

        return true;
    }

    public bool IsSigenMaxGrade()
    {
        if(SigenGrade_ >= MAX_UPGRADE)
        {
            return true;
        }

        return false;
    }

    public int GetSigenUpgradeCost()
    {
		// At grade 7 the 7-entry cost table has no slot for the grade, so 0 is returned.
		if (SigenUpgradeTable_.Length <= SigenGrade_) {
			return 0;
		}
        return SigenUpgradeTable_[SigenGrade_];
    }

    public void DecreaseSigen(int Sigen)
    {
        SigenFloat_ -= Sigen;
        if (SigenFloat_ < 0)
        {
            Debug.LogError("Sigen is minus");
            // The value is clamped to zero rather than left negative.
            SigenFloat_ = 0;
        }
    }

    public void IncreaseSigen(int sigen)
    {
        SigenFloat_ += sigen;
        if (SigenFloat_ > SigenMaxTable_[SigenGrade_])
        {
            // A gain is clamped to the current grade's cap, the same as in Update.
            SigenFloat_ = SigenMaxTable_[SigenGrade_];
        }
    }
}
