/*
 * Drives one upgrade button for the upgrade kind in type_, using UserInfoManager for the player's
 * levels and coins and UpgradeTableManager for prices and per-level values. Nothing is filled in
 * until the table reports ready; Update then fills the labels once and refreshes them whenever the
 * stored level for type_ changes. A click checks coins and opens either a coin-shop prompt or a
 * confirmation dialog, whose Yes answer hands type_ to the parent panel to send the request.
 * Siblings named "wait", "status", "max_mark" and "currentValueLabel" under the parent are found
 * by name and toggled.
 */
using UnityEngine;

public class PlayerUpgradeButton : MonoBehaviour
{
	[SerializeField] private Define.PlayerUpgradeType type_;
	[SerializeField] private UILabel lvLabel_;
	[SerializeField] private UILabel priceLabel_;
	[SerializeField] private UpgradeSceneMainPanel parentPanel_;
	[SerializeField] private GameObject lockObject;

	enum PLAYER_UPGRADE_TYPE : int
	{
	    MINERAL_SPEEED,
	    MINERAL_LIMIT,
	    MISSILE_POWER,
	    TOWER_HP,
	};


	/// <summary>
	/// Level last shown in the labels; Update compares it with UserInfoManager to detect an
	/// upgrade.
	/// </summary>
	private int currentLevel_ = 0;

    public UILabel levelUlockTipLabel_;

	// Use this for initialization
	void Start ()  
	{
		currentLevel_ = Singleton<UserInfoManager>.Instance.GetUpgradeLevel (type_);

		// The "wait" sibling stays visible until the first UpdateItem hides it.
		gameObject.transform.parent.FindChild ("wait").gameObject.SetActive (true);
	}

	/// <summary>
	/// Forces one UpdateItem once the table is ready, since the level cached in Start may already
	/// match and would never trigger a refresh.
	/// </summary>
	bool bItemSetting = false;
	// Update is called once per frame
	void Update () 
	{
		// Runs every frame but does nothing until the upgrade table has loaded.
		if (!Singleton<UpgradeTableManager>.Instance.IsSettingComplete ())
			return;
		if (!bItemSetting)
		{
			UpdateItem ();
			bItemSetting = true;
		}
		if (currentLevel_ != Singleton<UserInfoManager>.Instance.GetUpgradeLevel (type_))
		{
			UpdateItem ();
		}
	}

	void OnClick()
	{
		if (!Singleton<UpgradeTableManager>.Instance.IsSettingComplete())
			return;
		// The price is looked up by the current upgrade level, the same index UpdateItem shows;
		// too few coins opens the Yes/No prompt leading to the coin shop instead.
		if (Singleton<UserInfoManager>.Instance.TotalCoin < Singleton<UpgradeTableManager>.Instance.GetPrice (Singleton<UserInfoManager>.Instance.GetUpgradeLevel (type_)))
		{
			Singleton<DialogManager>.Instance.AddDialog ("DefaultYesNo", "コインが足りないゾ。コインの交換をする?", OnConnectionCoinShop, Dialog.Option.BLACK_MASK);
			return;
		}
		
		int nextlevel = Singleton<UserInfoManager>.Instance.GetUpgradeLevel(type_);
		
		Singleton<DialogManager>.Instance.AddDialog("DefaultYesNo", string.Format("パワーアップしますか？", Singleton<UpgradeTableManager>.Instance.GetPrice(nextlevel)), OnDialog, Dialog.Option.BLACK_MASK); 
	}

	private void OnConnectionCoinShop (string name)
	{
		// Exact match on "Yes", unlike OnDialog, which ignores case.
		if (name == "Yes") 
		{
			// Reuses an open ShopDlg when there is one, so no second dialog is stacked, then
			// switches it to the coin tab.
			ShopDlg dlg = Singleton<DialogManager>.Instance.GetDialog<ShopDlg> ("ShopDlg");
			if (dlg == null)
			{
				dlg = Singleton<DialogManager>.Instance.AddDialog<ShopDlg>("ShopDlg", null, null, Dialog.Option.BLACK_MASK);
			}
			dlg.OpenTab(ShopDlg.Tab.COIN);
		}
	}

	void UpdateItem()
	{
		int nextlevel = Singleton<UserInfoManager>.Instance.GetUpgradeLevel(type_);

		// Shows the current level over the table's level count, e.g. level 3 with 10 table levels
		// gives "Lv.3/10".
		lvLabel_.text = string.Format("Lv.{0}/{1}", Singleton<UserInfoManager>.Instance.GetUpgradeLevel(type_), Singleton<UpgradeTableManager>.Instance.GetTableLevelCount());

		currentLevel_ = nextlevel;

        priceLabel_.text = Singleton<UpgradeTableManager>.Instance.GetPrice(nextlevel).ToString();

        // While level + 1 is not max, before and after show the values at index level - 1 and
        // index level, e.g. level 3 shows indices 2 and 3.
        if (!Singleton<UpgradeTableManager>.Instance.IsMax(Singleton<UserInfoManager>.Instance.GetUpgradeLevel(type_) + 1))
        {
            UILabel before = gameObject.transform.parent.FindChild("status").FindChild("before").GetComponent<UILabel>();
            UILabel after = gameObject.transform.parent.FindChild("status").FindChild("after").GetComponent<UILabel>();

            gameObject.transform.parent.FindChild("max_mark").gameObject.SetActive(false);
            lvLabel_.gameObject.SetActive(true);

            UILabel nowValue = gameObject.transform.parent.FindChild("currentValueLabel").GetComponent<UILabel>();
            nowValue.gameObject.SetActive(true);

            // Only SIGEN_MAX, SIGEN_SPEED and TOWER_HP are handled; any other type_ leaves these
            // labels as they were.
            switch (type_)
            {
                case Define.PlayerUpgradeType.SIGEN_MAX:
                    {
                        // "{0:N0}" adds group separators and drops decimals, so 12345 shows as
                        // "12,345" under a culture using commas.
                        before.text = string.Format("{0:N0}", Singleton<UpgradeTableManager>.Instance.GetSigenMax(currentLevel_ - 1));
                        after.text = string.Format("{0:N0}", Singleton<UpgradeTableManager>.Instance.GetSigenMax(currentLevel_));
                        nowValue.text = string.Format("{0:N0}", Singleton<UpgradeTableManager>.Instance.GetSigenMax(currentLevel_ - 1));
                        break;
                    }
                case Define.PlayerUpgradeType.SIGEN_SPEED:
                    {
                        before.text = string.Format("{0:N0}", Singleton<UpgradeTableManager>.Instance.GetSigenSpeed(currentLevel_ - 1));
                        after.text = string.Format("{0:N0}", Singleton<UpgradeTableManager>.Instance.GetSigenSpeed(currentLevel_));
                        nowValue.text = string.Format("{0:N0}", Singleton<UpgradeTableManager>.Instance.GetSigenSpeed(currentLevel_ - 1));
                        break;
                    }
                case Define.PlayerUpgradeType.TOWER_HP:
                    {
                        before.text = string.Format("{0:N0}", Singleton<UpgradeTableManager>.Instance.GetTowerHP(currentLevel_ - 1));
                        after.text = string.Format("{0:N0}", Singleton<UpgradeTableManager>.Instance.GetTowerHP(currentLevel_));
                        nowValue.text = string.Format("{0:N0}", Singleton<UpgradeTableManager>.Instance.GetTowerHP(currentLevel_ - 1));
                        break;
                    }
            }
        }
        else
        {
            // At max only the current value at index level - 1 remains; status and the level label
            // are hidden and max_mark is shown.
            gameObject.transform.parent.FindChild("status").gameObject.SetActive(false);
            gameObject.transform.parent.FindChild("max_mark").gameObject.SetActive(true);
            lvLabel_.gameObject.SetActive(false);

            UILabel nowValue = gameObject.transform.parent.FindChild("currentValueLabel").GetComponent<UILabel>();
            nowValue.gameObject.SetActive(true);

            switch (type_)
            {
                case Define.PlayerUpgradeType.SIGEN_MAX:
                    {
                        nowValue.text = string.Format("{0:N0}", Singleton<UpgradeTableManager>.Instance.GetSigenMax(currentLevel_ - 1));
                        break;
                    }
                case Define.PlayerUpgradeType.SIGEN_SPEED:
                    {
                        nowValue.text = string.Format("{0:N0}", Singleton<UpgradeTableManager>.Instance.GetSigenSpeed(currentLevel_ - 1));
                        break;
                    }
                case Define.PlayerUpgradeType.TOWER_HP:
                    {
                        nowValue.text = string.Format("{0:N0}", Singleton<UpgradeTableManager>.Instance.GetTowerHP(currentLevel_ - 1));
                        break;
                    }
            }
        }

		// Locked while the upgrade level is at or above the player's Level, e.g. Level 5 with
		// upgrade level 5 locks it and shows the tip for Lv.6.
		if (currentLevel_ >= Singleton<UserInfoManager>.Instance.Level )
		{
			lockObject.SetActive(true);
            if (!Singleton<UpgradeTableManager>.Instance.IsMax(Singleton<UserInfoManager>.Instance.GetUpgradeLevel(type_) + 1))
            {
                levelUlockTipLabel_.gameObject.SetActive(true);
                levelUlockTipLabel_.text = string.Format("Lv.{0}で\n開放だゾ", (currentLevel_ + 1));
            }
            else
            {
                // No unlock tip at max, since no further level remains to open.
                levelUlockTipLabel_.gameObject.SetActive(false);
            }

            GetComponent<UISprite>().color = Color.gray;

		}
		else
		{
			lockObject.SetActive(false);
            GetComponent<UISprite>().color = Color.white;
        }
        // Hidden on every refresh, not only the first.
        gameObject.transform.parent.FindChild("wait").gameObject.SetActive(false);
	}

    void OnDialog(string buttonname)
    {
        // Compares the pressed button name without regard to case; any other answer does nothing.
        if (buttonname.ToLower() == "yes")
        {
            parentPanel_.SendUpgradeRequest(type_);
        }
    }
}
