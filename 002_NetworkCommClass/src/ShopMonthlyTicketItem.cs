/*
 * One monthly ticket row whose id and price are set separately. The buy button starts disabled in
 * Start and is switched on or off through BuyButtonActive.
 */
using UnityEngine;

public class ShopMonthlyTicketItem : MonoBehaviour
{
	public System.Action<string> OnBuyButton_;

	[SerializeField]UILabel priceLabel_;
	[SerializeField]UIButton buyButton_;

	private string id_;
	// Use this for initialization
	void Start () {
		
		BuyButtonActive(false);
	}

	public void SetId( string id)
	{
		id_ = id;
	}

	public void SetPrice( string price)
	{
		priceLabel_.text = price;
	}

	public void OnBuy()
	{
		if (OnBuyButton_ == null) {
						return;
				}

		OnBuyButton_.Invoke( id_);
	}
	
	public void BuyButtonActive( bool bActive)
	{
		// The component's enabled flag and its displayed state are switched together.
		buyButton_.enabled = bActive;
		if (bActive == false) {
			buyButton_.SetState( UIButtonColor.State.Disabled, false);
				} else {
						buyButton_.SetState( UIButtonColor.State.Normal, false);
				}			
	}
}
