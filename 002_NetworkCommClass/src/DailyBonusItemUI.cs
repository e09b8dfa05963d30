/*
 * Displays one day's cell in the daily bonus grid: a day number, a stamp or highlight for its
 * state, and an icon and count picked from the reward type. DailyBonusPanel creates each cell from
 * a prefab and calls InitItem once. It then calls GetBonus on the cell being awarded, which shows
 * its get animation and stamps it.
 */
using UnityEngine;

public class DailyBonusItemUI : MonoBehaviour {
	public enum ITEM_STATE{
		USED,
		REWARD,
		NOT_READY
	}


	[SerializeField]
	private UISprite itemSprite_;
	[SerializeField]
	private UITexture itemTexture_;
	[SerializeField]
	private UILabel itemCountLabel_;
	[SerializeField]
	private UILabel dayLabel_;

	public GameObject currentGetBoardmask_;
	public UISprite itemInfoSprite_;
	public GameObject itemGetAnimationSet_;
	public GameObject stampGetSprite_;

	public DailyBonusPanel parentPanel_;

	/// <summary>
	/// Turns the get animation off first so the cell starts idle until GetBonus. The type match
	/// ignores case, and an unknown type or an unknown item id leaves the sprite and count label as
	/// the prefab had them.
	/// </summary>
	public void InitItem(int day, DailyBonusPanel parentPanel, DailyBonusItem item, ITEM_STATE state){
		dayLabel_.text = "" + day;

		parentPanel_ = parentPanel;

		itemGetAnimationSet_.SetActive(false);

		// USED marks a day already taken with the stamp, REWARD highlights the day being awarded
		// now with the mask, and NOT_READY shows neither.
		switch (state) {
		case ITEM_STATE.USED:
			stampGetSprite_.SetActive(true);
			currentGetBoardmask_.SetActive(false);
			break;

		case ITEM_STATE.REWARD:
			stampGetSprite_.SetActive(false);
			currentGetBoardmask_.SetActive(true);
			break;

		case ITEM_STATE.NOT_READY:
			stampGetSprite_.SetActive(false);
			currentGetBoardmask_.SetActive(false);
			break;
		}

		switch(item.itemType_.ToUpper()){
		case "COIN":
			itemCountLabel_.text = "" + item.count_;
			itemSprite_.spriteName = "coin";
			itemSprite_.MakePixelPerfect();
			break;

		case "SEAL":
			itemCountLabel_.text = "x" + item.count_;
			itemSprite_.spriteName = "dia_android";
			break;

		case "UNIT":
			itemSprite_.gameObject.SetActive(false);
			// Unit rewards show a unit photo instead of the sprite, with no count text. The photo
			// is scaled to 80% of its native size, so a 200x150 texture becomes 160x120.
			itemTexture_.mainTexture = UnitPhoto.GetUnitBodyPhoto(item.id_);
			itemCountLabel_.text = "";
			itemTexture_.MakePixelPerfect();
			itemTexture_.width = (int)(itemTexture_.width * 0.8f);
			itemTexture_.height = (int)(itemTexture_.height * 0.8f);
			break;

		case "ITEM":
			switch(item.id_){
			case (int)Define.SkillItemIndex.FREEZE: 
				itemSprite_.spriteName = "battle_item_3";
				break;
			case (int)Define.SkillItemIndex.INVINCIBLE:
				itemSprite_.spriteName = "battle_item_5";
				break;
			case (int)Define.SkillItemIndex.METEO: 
				itemSprite_.spriteName = "battle_item_2";
				break;
			case (int)Define.SkillItemIndex.SLOW:
				itemSprite_.spriteName = "battle_item_1";
				break;
			case (int)Define.SkillItemIndex.TORNADO: 
				itemSprite_.spriteName = "battle_item_4";
				break;
			}
			itemCountLabel_.text = "x" + item.count_;
			break;

		case "HEART":
			itemCountLabel_.text = "x" + item.count_;
			itemSprite_.spriteName = "cryon_red";
			itemSprite_.MakePixelPerfect();
			break;
		}
	}

	

	void Start () {
	
	}
	
	void InvokeHidePanel(){
		parentPanel_.HidePanel();
	}

	public void GetBonus(){
		itemGetAnimationSet_.SetActive(true);
		stampGetSprite_.SetActive(true);
	}
}
