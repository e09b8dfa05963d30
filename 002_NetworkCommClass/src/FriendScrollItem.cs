/*
 * Scroll-list entry for a friend who can be picked as helper. InitFriendItem fills the labels and
 * texture and marks the entry usable or on cooldown. Ticking the checkbox registers or clears this
 * friend with the helper-team manager, and clicking the entry opens the friend's team info dialog.
 */
using UnityEngine;


public class FriendScrollItem : MonoBehaviour
{
    private const int HELPER_PRICE = 500;

    public CharacterIconHelper charcterIconHelper_;
    public UILabel levelLabel_;
    public UILabel nameLabel_;
    public UILabel remainLabel_;
    FriendInfo friendInfo_;
    private string playerId_;
    [SerializeField]
    private UIToggle uiToggle;
    private Texture profileTexture_;
    private IBattleLobbySelectHelperTeam helperTeamManager_;
    private bool bEnableUse_ = false;
    private int level_;
    
    // Use this for initialization
    void Start () 
    {
    }


    /// <summary>Use for initItem</summary>
    public void InitFriendItem(IBattleLobbySelectHelperTeam manager, string id, string nick, int level, Texture tex, int remainMinute = 0)
    {
        helperTeamManager_ = manager;
        playerId_ = id;

        levelLabel_.text = string.Format("Lv.{0}", level);
        nameLabel_.text = nick;
        level_ = level;

        profileTexture_ = tex;
        transform.FindChild("Texture").GetComponent<UITexture>().mainTexture = profileTexture_;
        // A positive remaining time marks the friend as not usable: the checkbox is hidden, the
        // toggle's collider is disabled and the time is shown as hours:minutes, so 125 minutes
        // becomes 02:05.
        if (0 < remainMinute)
        {
            transform.FindChild("checkbox_back").gameObject.SetActive(false);
            remainLabel_.text = string.Format("{0:D2}:{1:D2}", remainMinute/60, remainMinute%60);
            transform.FindChild("Background").GetComponent<UISprite>().color = Color.gray;
            uiToggle.collider2D.enabled = false;
            bEnableUse_ = false;
        }
        else
        {
            transform.FindChild("checkbox_back").gameObject.SetActive(true);
            remainLabel_.gameObject.SetActive(false);
            bEnableUse_ = true;
        }
    }

    private void OnDestroy()
    {
        // Clears the texture from the UITexture so it no longer references the profile image once
        // the item is destroyed.
        transform.FindChild("Texture").GetComponent<UITexture>().mainTexture = null;
    }

    public void OnCheckBoxClick()
    {
        if (uiToggle.value)
        {
            Debug.Log(playerId_);
            helperTeamManager_.SetHelperPlayerId(playerId_, profileTexture_);
        }
        else
        {
            helperTeamManager_.SetEmptyHelper();
        }
    }

    public void SelectFriend()
    {
        uiToggle.value = true;
        // Sets the toggle on and registers this friend with the manager, as a checked box would.
        helperTeamManager_.SetHelperPlayerId(playerId_, profileTexture_);
    }
    public void OnClick()
    {
        GameObject ob = Singleton<DialogManager>.Instance.AddDialog("FriendTeamInfoDlg", string.Empty, null, Dialog.Option.BLACK_MASK);
        if (null != ob)
        {
            ob.GetComponent<FriendTeamInfoPanel>().InitPanel(playerId_, nameLabel_.text, level_);
        }
    }

    // 대여가 가능한지 아닌지 판단.
    public bool IsEnableUse()
    {
        // Reflects only the state InitFriendItem set; it is false before initialization.
        return bEnableUse_;
    }
}
