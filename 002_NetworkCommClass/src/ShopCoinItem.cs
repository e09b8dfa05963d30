/*
 * One coin shop row: SetData fills the labels and stores the id that OnBuyButton passes to
 * OnBuyButton_.
 */
using UnityEngine;

public class ShopCoinItem : MonoBehaviour {

	[SerializeField]UILabel itemLabel_;
	[SerializeField]UILabel extraLabel_;
	[SerializeField]UILabel sealPriceLabel_;

	private int id_;

	public System.Action<int> OnBuyButton_;

	// Use this for initialization
	void Start () {
	
	}

	public void SetData( int id, int item, int extra, int sealPrice)
	{
		id_ = id;
		
		// The count is grouped with no decimals and a final 0 placeholder; for example, 12000
		// gives "12,000" and 0 gives "0".
		string str = string.Format("{0:###,###,###,###0}", item);
		itemLabel_.text = str + "コイン";
		if (extra == 0) {
			extraLabel_.text = string.Empty;
		} else {
			extraLabel_.text = "(+" + extra + " %)";
		}
		sealPriceLabel_.text = string.Empty + sealPrice;
	}

	public void OnBuyButton()
	{
		OnBuyButton_.Invoke( id_);
	}
}
