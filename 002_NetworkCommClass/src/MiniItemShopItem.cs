/*
 * One entry in the small item shop. The panel sets its item index, price and owned count. A
 * confirmed buy sends buy_item/ for three units when coins suffice, or opens the shop's coin tab
 * when they do not. An OK answer stores the new coin balances and item count in UserInfoManager
 * and updates the owned-count label.
 */
using UnityEngine;

public class MiniItemShopItem : MonoBehaviour
{
	[SerializeField]
  private UISprite itemImage_;		// アイテム画像
	[SerializeField]
  private UILabel priceLabel_;		// 値段
	[SerializeField]
  private UILabel haveCountLabel_;		// 所持数

  private int itemIndex_;				// 何かの検索で使うためのインデックス
  /// <summary>
  /// Price of the whole three-unit bundle as set by the panel, compared with TotalCoin before
  /// buying.
  /// </summary>
  private int itemPrice_;				// 値段

  // Use this for initialization
  void Start ()
  {
  }
  
  // Update is called once per frame
  void Update ()
  {
  }

  public void SetItemIndex( int index )
  {
    itemIndex_ = index;
  }

  public void SetPrice( int price )
  {
    priceLabel_.text = string.Empty + price;
    itemPrice_ = price;
  }

  public void SetHaveCount( int count )
  {
    haveCountLabel_.text = string.Empty + count;
  }

  public void OnBuy()
  {
    DialogManager.Instance.AddDialog("DefaultYesNo", "購入する？", BuyConfirmCallback);
  }

  private void BuyConfirmCallback( string buttonId )
  {
    if ( buttonId == "Yes" )
    {
      if ( UserInfoManager.Instance.TotalCoin >= itemPrice_ )
      {
        RequestBuyItem();
      }
      else
      {
        // An open ShopDlg is reused; a new one is added only when none is open.
        ShopDlg dlg = DialogManager.Instance.GetDialog<ShopDlg>( "ShopDlg" );
        if ( dlg == null )
        {
          dlg = DialogManager.Instance.AddDialog<ShopDlg>( "ShopDlg", null, null, Dialog.Option.BLACK_MASK );
        }

        dlg.OpenTab( ShopDlg.Tab.COIN );
      }
    }
  }

  private void RequestBuyItem()
  {
    APIItemBuyReq request = new APIItemBuyReq();
    request.item_id = itemIndex_;
    // Fixed bundle of three units, matching the tripled price that MiniItemShopPanel sets.
    request.count = 3;
    NetworkProcesser.SendProcess( "buy_item/", request, ResponseItemBuy );
  }

  private void ResponseItemBuy( WWW respons )
  {
    APIItemBuyRes response = NetworkProcesser.RecvProcess<APIItemBuyRes>( respons );
    if ( response.result == (int)ResponseCode.OK )
    {
      UserInfoManager.Instance.FreeCoin = response.field[0].player[0].coin_free;
      UserInfoManager.Instance.Coin = response.field[0].player[0].coin;
      SetHaveCount( response.field[0].item[0].count );
      UserInfoManager.Instance.SetItemsUser( (Define.SkillItemIndex)itemIndex_, response.field[0].item[0].count );
    }
  }
}
