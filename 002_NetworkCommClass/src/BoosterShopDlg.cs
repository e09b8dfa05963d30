/*
 * Runs the booster shop dialog. It fetches the booster list from the server and caches it in a
 * static list, then binds each list entry to a BoosterItem slot by position. On a buy press it
 * compares the price with the player's seals, then either asks to activate the booster or offers
 * the shop. A confirmed purchase sends active_booster/, stores the returned seal counts, booster
 * category, remaining seconds and a local timestamp in UserInfoManager, and disables buying.
 * Update refreshes the seal count and countdown every 0.1 s, switching panels and re-enabling the
 * buy buttons when no booster is running.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoosterShopDlg : DialogBase
{
	[SerializeField]
  private BoosterItem[] boosterItem_ = null;
  [SerializeField]
  private UILabel amountSealLabel_ = null;
  [SerializeField]
  private UILabel activeBoosterSecLabel_ = null;
  public GameObject activeBooster_ = null;
  public GameObject deActiveBooster = null;

  /// <summary>
  /// Static, so the list outlives this dialog; later instances skip the request and show the cached
  /// entries at once.
  /// </summary>
  private static List<ShopItemInfo.Booster> itemList_ = null;

  /// <summary>
  /// Id of the booster last pressed, kept so RequestActiveBooster can send it once the yes/no
  /// dialog answers.
  /// </summary>
  private int buyItemId_ = 0;

  private float timer_ = 0.0f;

  private void Start()
  {
    // Both panels start hidden; the first UpdateLabel call activates whichever one matches
    // BoosterSec.
    activeBooster_.SetActive( false );
    deActiveBooster.SetActive( false );

    if ( itemList_ == null )
    {
      RequestBoosterList();
    }
    else
    {
      ShowItem();
    }
  }

  public void Update()
  {
    // Refreshes at most about ten times a second instead of every frame.
    if ( Time.time - timer_ > 0.1f )
    {
      UpdateLabel();
      timer_ = Time.time;
    }
  }

  private void UpdateLabel()
  {
    // 所持ジュエル表示
    string amount = string.Format( "{0:#,###0}", UserInfoManager.Instance.TotalSeal );
    // The format groups thousands, so 12345 seals show as 12,345 and zero shows as 0.
    amountSealLabel_.text = amount;


    // 残り時間表示
    if ( UserInfoManager.Instance.BoosterSec > 0 )
    {
      int hour, min, sec;
      // Remaining time is worked out locally: BoosterSec as stored minus the seconds elapsed since
      // boosterTimeStamp_ was set.
      System.TimeSpan subTime = System.DateTime.Now - UserInfoManager.Instance.boosterTimeStamp_;
      int time = (int)( UserInfoManager.Instance.BoosterSec - (float)subTime.TotalSeconds );

      // For example, 3725 remaining seconds give 1 hour, 2 minutes and 5 seconds, shown as
      // 01:02:05.
      hour = time / (60 * 60);
      min = ( time % ( 60 * 60 ) ) / 60;
      sec = ( ( time % ( 60 * 60 ) ) % 60 );

      activeBoosterSecLabel_.text = string.Format( "{0:D2}:{1:D2}:{2:D2}", hour, min, sec );

      if ( activeBooster_.activeSelf == false )
      {
        activeBooster_.SetActive( true );
        deActiveBooster.SetActive( false );
      }

      // ブースター終了
      if ( time <= 0 )
      {
        // When the countdown reaches zero, BoosterSec is cleared so later ticks take the inactive
        // branch, and the buy buttons are enabled again.
        activeBooster_.SetActive( false );
        deActiveBooster.SetActive( true );
        UserInfoManager.Instance.BoosterSec = 0;

        // ボタンを有効にする
        for ( int i = 0; i < boosterItem_.Length; i++ )
        {
          boosterItem_[i].EableBuyButton();
        }
      }

    }
    else
    {
      activeBoosterSecLabel_.text = "未使用";

      // Testing the inactive panel first means the buttons are enabled once per switch to the
      // inactive state, not on every tick.
      if ( deActiveBooster.activeSelf == false )
      {
        activeBooster_.SetActive( false );
        deActiveBooster.SetActive( true );

        // ボタンを有効にする
        for ( int i = 0; i < boosterItem_.Length; i++ )
        {
          boosterItem_[i].EableBuyButton();
        }
      }
    }
  }

  /// <summary>
  /// Sends booster_all/; the answer arrives in ResponsBoosterAll.
  /// </summary>
  private void RequestBoosterList()
  {
    APIBoosterAllReq request = new APIBoosterAllReq();
    NetworkProcesser.SendProcess( "booster_all/", request, ResponsBoosterAll );
  }

  private void ResponsBoosterAll( WWW respons )
  {
    APIBoosterAllRes response = NetworkProcesser.RecvProcess<APIBoosterAllRes>( respons );
    // Only an OK result fills the cache; any other result leaves itemList_ null, so the next
    // dialog opened requests the list again.
    if ( response.result == (int)ResponseCode.OK )
    {
      List<ShopItemInfo.Booster> list = new List<ShopItemInfo.Booster>();
      for ( int i = 0; i < response.field.Count; i++ )
      {
        ShopItemInfo.Booster info = new ShopItemInfo.Booster();

        info.id_ = response.field[i].id;
        info.category_ = response.field[i].category;
        info.time_ = response.field[i].time_second;
        info.seal_ = response.field[i].seal;

        list.Add( info );
      }

      itemList_ = list;

      ShowItem();
    }
  }

  private void ShowItem()
  {
    // Slots and entries are paired by position, so itemList_ must hold at least as many entries as
    // boosterItem_ has slots.
    for ( int i = 0; i < boosterItem_.Length; i++ )
    {
      boosterItem_[i].SetData( itemList_[i].id_, itemList_[i].category_, itemList_[i].time_, itemList_[i].seal_ );
      boosterItem_[i].OnBuyButton_ += OnBuyButton;

      // ブースター購入中は、購入ボタン無効時にする
      if ( UserInfoManager.Instance.BoosterSec > 0 )
      {
        // While a booster is running the buttons start disabled; UpdateLabel enables them when it
        // ends.
        boosterItem_[i].DisableBuyButton();
      }
    }
  }

  private void OnBuyButton( int id )
  {
    buyItemId_ = id;

    // If no entry has the pressed id, idx stays 0 and the first entry's price is used.
    int idx = 0;
    for ( int i = 0; i < itemList_.Count; ++i )
    {
      if ( itemList_[i].id_ == buyItemId_ )
      {
        idx = i;
        break;
      }
    }

    // If the player can afford it, ask to activate the booster; otherwise offer to move to the
    // shop's seal tab.
    if ( itemList_[idx].seal_ <= UserInfoManager.Instance.TotalSeal )
    {
      DialogManager.Instance.AddDialog( "DefaultYesNo", "ブースターを使う？", BuyItemAnswer );
    }
    else
    {
      DialogManager.Instance.AddDialog( "DefaultYesNo", "ダイヤショップに移動する？", MoveShopAnswer );
    }
  }

  private void BuyItemAnswer( string buttonId )
  {
    if ( buttonId == "Yes" )
    {
      RequestActiveBooster();
    }
  }

  private void MoveShopAnswer( string buttonId )
  {
    if ( buttonId == "Yes" )
    {
      // An open ShopDlg is reused; a new one with a black mask is added only when none exists.
      ShopDlg dlg = DialogManager.Instance.GetDialog<ShopDlg>( "ShopDlg" );
      if ( dlg == null )
      {
        dlg = DialogManager.Instance.AddDialog<ShopDlg>( "ShopDlg", null, null, Dialog.Option.BLACK_MASK );
      }

      dlg.OpenTab( ShopDlg.Tab.SEAL );
    }
  }

  private void RequestActiveBooster()
  {
    APIActiveBoosterReq request = new APIActiveBoosterReq();
    request.booster_id = buyItemId_;
    NetworkProcesser.SendProcess( "active_booster/", request, ResponsActiveBooster );
  }

  private void ResponsActiveBooster( WWW respons )
  {
    // MAX_ACTIVE_BOOSTER is passed to RecvProcess as an extra code; only an OK result changes
    // state here.
    APIActiveBoosterRes response = NetworkProcesser.RecvProcess<APIActiveBoosterRes>( respons, new ResponseCode[]{ ResponseCode.MAX_ACTIVE_BOOSTER } );

    if ( response.result == (int)ResponseCode.OK )
    {
      UserInfoManager.Instance.Seal = response.field[0].player[0].android_seal;
      UserInfoManager.Instance.FreeSeal = response.field[0].player[0].android_seal_free;

      UserInfoManager.Instance.BoosterCategory = response.field[0].booster[0].category;
      UserInfoManager.Instance.BoosterSec = response.field[0].booster[0].remaining_time;
      // Local timestamp that UpdateLabel subtracts from to count down.
      UserInfoManager.Instance.boosterTimeStamp_ = System.DateTime.Now;

      // Refreshes at once so the countdown appears without waiting for the next tick.
      UpdateLabel();

      for ( int i = 0; i < boosterItem_.Length; i++ )
      {
        boosterItem_[i].DisableBuyButton();
      }
    }
  }
}
