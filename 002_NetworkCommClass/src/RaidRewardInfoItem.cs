/*
 * Shows one raid reward in a prefab. It finds the prefab's child objects by name, hides them all,
 * and then shows only the ones the reward type needs.
 */
using UnityEngine;

public class RaidRewardInfoItem : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	public void InitItem (APIRaidRewardRes.Field field) {
		Transform item = transform.FindChild("itemicon");
		Transform unitTexture = transform.FindChild("Texture");
		Transform count = transform.FindChild("count");
		Transform seal = transform.FindChild("seal");
		item.gameObject.SetActive(false);
		unitTexture.gameObject.SetActive(false);
		count.gameObject.SetActive(false);
		seal.gameObject.SetActive(false);

		// The type is upper-cased, so matching ignores case. A type outside these four cases
		// leaves all four children hidden.
		switch(field.reward_type.ToUpper())
		{
		case "ITEM":
			item.gameObject.SetActive(true);
			count.gameObject.SetActive(true);
			item.GetComponent<UISprite>().spriteName = MomoUtil.GetItemIdConvertSpriteName(field.reward_id);
			count.GetComponent<UILabel>().text = "x" + field.reward_count;
			break;
		case "UNIT":
			unitTexture.gameObject.SetActive(true);
			unitTexture.GetComponent<UITexture>().mainTexture = UnitPhoto.GetProfilePhoto(field.reward_id);
			break;
		// Coin rewards use a fixed sprite instead of converting reward_id. Unit rewards show no
		// count, and seal rewards show the seal icon and count but no item sprite.
		case "COIN":
			item.gameObject.SetActive(true);
			count.GetComponent<UILabel>().gameObject.SetActive(true);
			item.GetComponent<UISprite>().spriteName = "coin";
			count.GetComponent<UILabel>().text = "x" + field.reward_count;
			break;
		case "SEAL":
			count.gameObject.SetActive(true);
			seal.gameObject.SetActive(true);
			count.GetComponent<UILabel>().text = "x" + field.reward_count;
			break;
		}
	}
}
