/*
 * Help-item entry whose Start caches the attached UIToggle and shows a fixed price text of 600.
 */
using UnityEngine;

public class BattleLobbyHelpItem : MonoBehaviour
{
    public Define.BattleHelpItemIndex index;
    public UILabel priceLabel;
    public UILabel nameLabel;

    private int priceItem;
    private UIToggle uitoggle;

    public void Start()
    {
        uitoggle = GetComponent<UIToggle>();
        priceLabel.text = "600";
    }

    private void OnClick()
    {
    }

    public void DeselectItem()
    {
    }
}
