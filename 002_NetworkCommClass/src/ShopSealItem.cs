/*
 * One diamond shop row priced with a string. The buy button is disabled in Start and switched by
 * BuyButtonActive, and SetPrice can replace the price after SetData has run.
 */
using UnityEngine;

public class ShopSealItem : MonoBehaviour {

    [SerializeField]
    UIButton buyButton_;
	[SerializeField]UILabel itemLabel_;
	[SerializeField]UILabel extraLabel_;
	[SerializeField]UILabel priceLabel_;

	public System.Action<string> OnBuyButton_;

	private string id_;
	// Use this for initialization
	void Start () {

		BuyButtonActive(false);
	}

	public void SetData( string id, int item, int extra, string price)
	{
		id_ = id;

		// For example, an item value of 100 shows "ダイヤ100個".
		itemLabel_.text = "ダイヤ" + item + "個";
		if (extra == 0) {
			extraLabel_.text = string.Empty;
				} else {
						extraLabel_.text = "(+" + extra + " %)";
				}
		priceLabel_.text = price;
	}

	public void SetPrice( string price)
	{
		priceLabel_.text = price;
	}

	public void OnBuyButton()
	{
		OnBuyButton_.Invoke (id_);
	}

    public void BuyButtonActive(bool bActive)
    {
        // Clicks are blocked by turning off the button's 2D collider, while SetState only changes
        // how the button looks.
        buyButton_.collider2D.enabled = bActive;
        if (bActive == false) {
            buyButton_.SetState(UIButtonColor.State.Disabled, false);
        } else {
            buyButton_.SetState(UIButtonColor.State.Normal, false);
        }			
    }
}
