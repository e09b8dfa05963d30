/*
 * Holds a friend's id, nickname and level set through SetData. A click opens the friend team info
 * dialog and passes those values to its panel, so SetData must run before any click or the panel
 * gets null strings and level 0.
 */
using UnityEngine;

public class FriendTeamInfoCollider : MonoBehaviour
{
    private string playerId_;
    private string nick_;
    private int level_;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void SetData(string friendId,string nick , int level)
    {
        playerId_ = friendId;
        level_ = level;
        nick_ = nick;
    }

    private void OnClick()
    {
        GameObject obj = Singleton<DialogManager>.Instance.AddDialog("FriendTeamInfoDlg", string.Empty, null, Dialog.Option.BLACK_MASK);
        if (obj != null)
        {
            FriendTeamInfoPanel panel = obj.GetComponent<FriendTeamInfoPanel>();
            panel.InitPanel(playerId_, nick_, level_);
        }
    }
}
