/*
 * Shows the result of a unit combine. ShowPanel takes the unit before and after the combine and
 * fills in the rarity board, icon, grade, name, level, exp and stat-gain labels. It then starts
 * the exp bar animating from the old exp by the amount gained. While the bar runs, Update keeps
 * the percent label in step with it, and OnLevelUp rewrites the level label and turns on the
 * level-up effects at each level crossed. A touch first skips a running animation, and the next
 * touch hides both the panel and the scene's combine animation controller. Update reads
 * targetUnitData, which only ShowPanel sets.
 */
using UnityEngine;


public class CombineResultPanel : MonoBehaviour {
	public CharacterIconHelper iconHelper;
    public RareGradeObject gradeOb;
	
	public GameObject beforeLabelSet;
	public GameObject afterLabelSet;

    public UILabel levelLabel;
    public UILabel nameLabel;
    public UILabel lvPercentLabel;
    public UILabel expLabel;
    public GameObject lvEffect;

    public ExperienceProgressBar expBar;

    private PlayerUnitData targetUnitData;

    public GameObject[] lvEffectAnimation;

    public UISprite charaBox;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // When the bar is idle, only a max-level unit is changed here: the label is set to 100%
        // and the slider is filled; otherwise the label keeps the last value written.
        if (!expBar.IsPlayingAnimation())
        {
            if (targetUnitData.IsMaxLevel())
            {
                //最大の時の％処理
                lvPercentLabel.text = "100%";
                expBar.GetComponent<UISlider>().value = 1;
            }
        }
        else
        {
            // FloorToInt rounds down, so a bar at 0.999 shows 99% rather than 100%.
            lvPercentLabel.text = string.Format("{0:N0}%",Mathf.FloorToInt(expBar.GetProgressBarValue() * 100));
        }
	}

	public void ShowPanel(PlayerUnitData beforeUnitData, PlayerUnitData afterUnitData){
		// A null argument returns before SetActive, so the panel stays hidden.
		if(beforeUnitData == null || afterUnitData == null){
			return;
		}

        Debug.Log("before lv " + beforeUnitData.Level + " exp " + beforeUnitData.Exp);
        Debug.Log("after lv " + afterUnitData.Level + " exp " + afterUnitData.Exp);

		this.gameObject.SetActive(true);

        //レアに合わせてボックス画像を切り替え
        switch (afterUnitData.GetUnitInfo().rare)
        {
            // The rarities pair into boards: 1–2 use board 1, 3–4 use board 2 and 5–6 use board 3.
            // Any other rarity keeps the previous sprite.
            case 1:
            case 2:
                this.charaBox.spriteName = string.Format("small_chara_board_{0}",1);
                break;
            case 3:
            case 4:
                this.charaBox.spriteName = string.Format("small_chara_board_{0}",2);
                break;
            case 5:
            case 6:
                this.charaBox.spriteName = string.Format("small_chara_board_{0}",3);
                break;
        }

        // OnPanelTouch, OnLevelUp and Update all read this reference.
        this.targetUnitData = afterUnitData;

		this.iconHelper.SetBodyTexture(afterUnitData.UnitId);

        this.gradeOb.InitGrade(afterUnitData.GetUnitInfo().rare);

		// Each special compose raises the level cap by 5, so max_level 50 with 2 special composes
		// gives 60.
		int maxLv = afterUnitData.GetUnitInfo().max_level + afterUnitData.SpecialComposeCount *5; 

        // The label starts at the level before the combine because the bar animates upward from
        // it; OnLevelUp advances it.
        this.levelLabel.text = string.Format("Lv.{0}/{1}", beforeUnitData.Level, maxLv);
		this.nameLabel.text = afterUnitData.GetUnitInfo().name;

        // The exp table has to be given to the bar before SetExp, which places the bar from the
        // old exp. AddExpWithAnimation then animates only the difference.
        this.expBar.SetTable(Singleton<UnitInfoManager>.Instance.GetUnitExpTable());
        this.expBar.SetExp(beforeUnitData.Exp);
        this.expBar.AddExpWithAnimation(afterUnitData.Exp - beforeUnitData.Exp, this.OnLevelUp, this.OnLevelCompelte);

        // ゲージの更新
        this.lvPercentLabel.text = string.Format("{0:N0}%", Mathf.FloorToInt(this.expBar.GetProgressBarValue() * 100));

        Debug.Log("after level " + afterUnitData.Level);

        // Progress is the exp beyond table[Level-1], and maxExp is the gap up to table[Level]. For
        // example, with table[4]=400, table[5]=600 and Level 5 with exp 450, the label shows
        // 50/200.
        int progress = (afterUnitData.Exp - Singleton<UnitInfoManager>.Instance.GetUnitExpTable()[afterUnitData.Level - 1]);
        int maxExp = (Singleton<UnitInfoManager>.Instance.GetUnitExpTable()[afterUnitData.Level] - Singleton<UnitInfoManager>.Instance.GetUnitExpTable()[afterUnitData.Level - 1]);

        // At or above the cap there is no next-level gap to show, so the denominator becomes
        // table[maxLv-1]. The bracketed hex codes are NGUI colour tags.
        if (afterUnitData.GetUnitInfo().max_level + afterUnitData.SpecialComposeCount * 5 <= afterUnitData.Level)
        {
            this.expLabel.text = string.Format("[fcfb03]{0}[ccfdcc]/{1}", progress, Singleton<UnitInfoManager>.Instance.GetUnitExpTable()[maxLv - 1]);
        }
        else
        {
            this.expLabel.text = string.Format("[fcfb03]{0}[ccfdcc]/{1}", progress, maxExp);
        }

        // Both battle units are built with the same unit info, each with its own level and special
        // compose count. The stat differences below therefore come only from those two values.
        UnitInfoForBattle b = MomoUtil.CreateNewUnitInfo(beforeUnitData.GetUnitInfo());
        b.SetUserData(beforeUnitData.Level, beforeUnitData.SpecialComposeCount, 1);
        UnitInfoForBattle a = MomoUtil.CreateNewUnitInfo(afterUnitData.GetUnitInfo());
        a.SetUserData(afterUnitData.Level, afterUnitData.SpecialComposeCount, 1);

        UILabel beforeAtkLabel = beforeLabelSet.transform.FindChild("AtkLabel").GetComponent<UILabel>();
        beforeAtkLabel.text = b.GetAttackPower().ToString();
        UILabel beforeHpLabel = beforeLabelSet.transform.FindChild("HpLabel").GetComponent<UILabel>();
        beforeHpLabel.text = b.GetHP().ToString();
        UILabel beforeSigenLabel = beforeLabelSet.transform.FindChild("SigenLabel").GetComponent<UILabel>();
        beforeSigenLabel.text = b.GetSigen().ToString();


        // The after-set shows each stat as a difference from before, with a "+" prefix.
        UILabel afterAtkLabel = afterLabelSet.transform.FindChild("AtkLabel").GetComponent<UILabel>();
        afterAtkLabel.text = "+" + (a.GetAttackPower() - b.GetAttackPower()).ToString();
        UILabel afterHpLabel = afterLabelSet.transform.FindChild("HpLabel").GetComponent<UILabel>();
        afterHpLabel.text = "+" + (a.GetHP() - b.GetHP()).ToString();
        UILabel afterSigenLabel = afterLabelSet.transform.FindChild("SigenLabel").GetComponent<UILabel>();
        afterSigenLabel.text = "+" + (a.GetSigen() - b.GetSigen()).ToString();
	}

    public void OnPanelTouch()
    {
        // The first touch during the animation jumps the bar to its end and shows the level the
        // bar reached.
        if (expBar.IsPlayingAnimation())
        {
            expBar.SkipAddExpAnimation();
            
            this.levelLabel.text = string.Format("Lv {0}/{1}", this.expBar.GetLevel(), this.targetUnitData.GetUnitInfo().max_level + this.targetUnitData.SpecialComposeCount * 5);
        }
        else
        {
		    // Hiding the combine animation controller as well closes the whole result sequence.
		    this.gameObject.SetActive(false);
		    ((CombineUnitSceneManager)Singleton<CombineUnitSceneManager>.Instance).combineAnimationController.gameObject.SetActive(false);
        }
    }

    private void OnLevelCompelte(int lv)
    {
    }

    private void OnLevelUp(int lv)
    {
        this.levelLabel.text = string.Format("Lv {0}/{1}", lv, this.targetUnitData.GetUnitInfo().max_level + this.targetUnitData.SpecialComposeCount * 5);

        // Every effect object is activated at each level-up. Nothing in this class deactivates
        // them.
        foreach (GameObject go in lvEffectAnimation)
        {
            go.SetActive(true);
        }
    }

    
}
