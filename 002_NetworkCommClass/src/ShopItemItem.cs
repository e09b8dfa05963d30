using UnityEngine;

/// <summary>
/// One coin-priced item row. SetData fills the image, the name with pack size, the owned count and
/// the price, while SetHaveCount refreshes only the owned count.
/// </summary>
public class ShopItemItem : MonoBehaviour {

	[SerializeField]UISprite itemImageSprite_;
	[SerializeField]UILabel itemNameLabel_;
	[SerializeField]UILabel countLabel_;
	[SerializeField]UILabel haveCountLabel_;
	[SerializeField]UILabel coinPriceLabel_;

	private int id_;

	public System.Action<int> OnBuyButton_;

	public void SetData( int id, string spriteName, string name, int count, int haveCount, int coinPrice)
	{
		id_ = id;

		itemImageSprite_.spriteName = spriteName;
		itemNameLabel_.text = name + " (" + count + "個)";
		// countLabel_ is cleared because the pack count is already shown in the name; for example,
		// a count of 3 appends " (3個)".
		countLabel_.text = string.Empty;
		string str = string.Format("現在{0}個", haveCount);
		haveCountLabel_.text = str;

		str = string.Format("{0:###,###,###,###0}", coinPrice);
		coinPriceLabel_.text = str;
	}

	public void SetHaveCount( int haveCount)
	{
		string str = string.Format("現在{0}個", haveCount);
		haveCountLabel_.text = str;
	}

	public void OnBuyButton()
	{
		// Clicks with no handler assigned are ignored here.
		if (OnBuyButton_ == null) {
			return;		
				}

		OnBuyButton_.Invoke( id_);
	}
}
