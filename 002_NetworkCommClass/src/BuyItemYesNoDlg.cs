/*
 * Fills a purchase confirmation dialog with an item's sprite, name, description and price, plus
 * the player's coin count; the buttons and callback come from DialogBase.
 */
using UnityEngine;

public class BuyItemYesNoDlg : DialogBase
{
  [SerializeField]
  private UILabel priceLabel_;			// 値段
  [SerializeField]
  private UILabel haveCoinLabel_;		// 所持ジュエル
  [SerializeField]
  private UISprite itemImage_;			// アイテム画像
  [SerializeField]
  private UILabel nameLabel_;			// 名前
  [SerializeField]
  private UILabel descLabel_;			// 説明

  public void SetHaveCoin( int coin )
  {
    // Shown as a plain number with no digit grouping.
    haveCoinLabel_.text = string.Empty + coin;
  }

  public void SetItem( Define.SkillItemIndex itemIndex, int price, string name, string desc )
  {
    // Chooses the sprite by skill item; any value without a case keeps the sprite already set on
    // the prefab.
    switch ( itemIndex )
    {
    case Define.SkillItemIndex.FREEZE:
      {
	this.itemImage_.spriteName = "battle_item_3";
      }
      break;
    case Define.SkillItemIndex.INVINCIBLE:
      {
	this.itemImage_.spriteName = "battle_item_5";
      }
      break;
    case Define.SkillItemIndex.METEO:
      {
	this.itemImage_.spriteName = "battle_item_2";
      }
      break;
    case Define.SkillItemIndex.SLOW:
      {
	this.itemImage_.spriteName = "battle_item_1";
      }
      break;
    case Define.SkillItemIndex.TORNADO:
      {
	this.itemImage_.spriteName = "battle_item_4";
      }
      break;
    }

    nameLabel_.text = name;
    descLabel_.text = desc;
    priceLabel_.text = string.Empty + price;

  }
}
