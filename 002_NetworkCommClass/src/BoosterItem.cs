/*
 * One booster entry in a list. SetData keeps the id and fills the duration and seal price labels,
 * and the buy button passes that id to the OnBuyButton_ delegate set by the owner.
 */
using System;
using UnityEngine;

public class BoosterItem : MonoBehaviour
{
	public void SetData(int id, string category, int time, int sealPrice)
	{
		this.id_ = id;
		this.itemLabel_.gameObject.SetActive(false);
		// time is in seconds and is shown as whole hours, truncated, for example 5400 shows +1時間.
		this.timeLabel_.text      = string.Format("+{0}時間", time / 60 / 60);
		this.sealPriceLabel_.text = "X" + sealPrice;
	}

	public void EableBuyButton()
	{
		this.buyButton_.SetState(UIButtonColor.State.Normal, false);
		this.buyButton_.collider2D.enabled = true;
	}

	public void DisableBuyButton()
	{
		this.buyButton_.SetState(UIButtonColor.State.Disabled, false);
		this.buyButton_.collider2D.enabled = false;
	}

	public void OnBuyButton()
	{
		// Throws if the owner never set OnBuyButton_.
		this.OnBuyButton_(this.id_);
	}

	public string GetBoosterName(string category)
	{
		// Any category other than player_unit_exp yields an empty string.
		string result = string.Empty;
		switch (category)
		{
		case "player_unit_exp":
			result = "経験値";
			break;
		}
		return result;
	}

	[SerializeField]
	private UILabel itemLabel_;

	[SerializeField]
	private UILabel timeLabel_;

	[SerializeField]
	private UILabel sealPriceLabel_;

	[SerializeField]
	private UIButton buyButton_;

	private int id_;

	public Action<int> OnBuyButton_;
}
