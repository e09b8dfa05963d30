/*
 * One crayon shop row; SetData stores the id that OnBuyButton hands to the assigned OnBuyButton_.
 */
using UnityEngine;

public class ShopHeartItem : MonoBehaviour {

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

		itemLabel_.text = string.Format("クレヨン{0}本", item);
		// A zero bonus leaves the extra label blank; otherwise a bonus of 10 shows as "(+10 %)".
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
