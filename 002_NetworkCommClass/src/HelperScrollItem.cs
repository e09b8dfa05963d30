/*
 * Scroll-list entry for a paid sidekick helper. Ticking it checks that the player's combined coins
 * cover the selected help item's price plus the fixed helper price of 500. It then registers the
 * helper with the manager and globally and passes the total to CoinSubtraction. Unticking clears
 * the helper and passes only the item price. If coins fall short, the tick is undone and a dialog
 * can lead to the coin tab of the shop.
 */
using UnityEngine;

public class HelperScrollItem : MonoBehaviour
{
    private const int HELPER_PRICE = 500;
    public CharacterIconHelper charcterIconHelper_;
    public UILabel levelLabel_;
    public UILabel nameLabel_;
    public UILabel priceLabel_;
    HelperInfo helperInfo_;
    private string playerId_;
    [SerializeField]
    private UIToggle uiToggle;
    private Texture profileTexture_;
    private IBattleLobbySelectHelperTeam helperTeamManager_;

    // Use this for initialization
    void Start () {
        
	}

    public void InitHelperItem(IBattleLobbySelectHelperTeam manager, HelperInfo info, int unitId)
    {
        helperTeamManager_ = manager;
        helperInfo_ = info;
        playerId_ = helperInfo_.helperId_;

        levelLabel_.text = string.Format("Lv.{0}", helperInfo_.level_);
        nameLabel_.text = helperInfo_.nickname_;
        // The shown price is fixed text matching HELPER_PRICE; changing the constant does not
        // change this label.
        priceLabel_.text = "500";

        profileTexture_ = Singleton<CustomTextureCacheManager>.Instance.GetUnitProfileTextureRoundCorner(unitId);
        transform.FindChild("Texture").GetComponent<UITexture>().mainTexture = profileTexture_;
    }

    private void OnDestroy()
    {
        transform.FindChild("Texture").GetComponent<UITexture>().mainTexture = null;
    }

    public void OnClick()
    {
        GameObject ob = Singleton<DialogManager>.Instance.AddDialog("FriendTeamInfoDlg", string.Empty, null, Dialog.Option.BLACK_MASK);
        if (null != ob)
        {
            ob.GetComponent<FriendTeamInfoPanel>().InitPanel(playerId_, helperInfo_.nickname_, helperInfo_.level_);
        }
    }


    public void OnCheckBoxClick()
    {
        if (uiToggle.value)
        {
        	///	코인과 프리 코인을 합쳐서 계산한다.
			if(Singleton<UserInfoManager>.Instance.Coin + Singleton<UserInfoManager>.Instance.FreeCoin - helperTeamManager_.GetSelectHelpItemPrice()  < HELPER_PRICE)
            {
                // Example: 300 coins plus 400 free coins minus an item price of 300 leaves 400,
                // below 500, so the toggle is reset and the shop prompt appears.
                uiToggle.value = false;
                Singleton<DialogManager>.Instance.AddDialog("DefaultYesNo", "コインが足りないゾ。コインの交換をする?", CallbackCoinPanel, Dialog.Option.NONE);
            }
            else
            {
                helperTeamManager_.SetHelperPlayerId(playerId_, profileTexture_);
                Singleton<GlobalSceneDataManager>.Instance.selectHelperInfo = helperInfo_;
                // Passes the item price plus the helper price, for example 600 + 500 = 1100, to
                // CoinSubtraction.
                Singleton<PropertyManager>.Instance.CoinSubtraction(helperTeamManager_.GetSelectHelpItemPrice() + HELPER_PRICE);
            }
            
        }
        else
        {
            helperTeamManager_.SetEmptyHelper();
            Singleton<GlobalSceneDataManager>.Instance.selectHelperInfo = null;
            Singleton<PropertyManager>.Instance.CoinSubtraction(helperTeamManager_.GetSelectHelpItemPrice());
        }
    }

    private void CallbackCoinPanel(string buttonId)
    {
        // Only the Yes button acts, and an already open shop dialog is reused instead of adding a
        // second one.
        if (buttonId == "Yes")
        {
            ShopDlg shopPanel = Singleton<DialogManager>.Instance.GetDialog<ShopDlg>("ShopDlg");
            if (null == shopPanel)
            {
                shopPanel = Singleton<DialogManager>.Instance.AddDialog<ShopDlg>("ShopDlg", null, null, Dialog.Option.BLACK_MASK);
            }

            shopPanel.OpenTab(ShopDlg.Tab.COIN);
        }
    }
}
