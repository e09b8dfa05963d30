/*
 * Sells skill items for coins in bundles of three. Start fills each ShopItemItem panel from
 * SkillItemMaster by 1-based item id, so panel i shows id i+1. Each panel gets a sprite, name,
 * owned count and a bundle price of three unit prices. Update redraws the coin total every 0.1
 * seconds. A buy press compares the bundle price with TotalCoin and either confirms the purchase
 * or offers the coin tab. A confirmed purchase goes to the server, whose reply sets coins and the
 * item count, refreshes the labels and sends an analytics event; buyItemId_ carries the pressed id
 * from the button to that reply.
 */
using UnityEngine;
using System;

/// <summary>
/// アイテム　課金パネル
/// </summary>
public class ItemShopPanel : MonoBehaviour
{
	// ------------------------------------------------------
	// params
	// ------------------------------------------------------

    /// <summary>
    /// スキルアイテムを購入するアイテムパネル
    /// </summary>
    [SerializeField]
    ShopItemItem[] shopItemItem_ = null;

    /// <summary>
    /// 所持コイン(上)
    /// </summary>
    [SerializeField]
    UILabel amountCoinLabel_ = null;

    [SerializeField] UIPanel scrollView_;

    /// <summary>
    /// 購入するアイテムのID
    /// </summary>
    int buyItemId_ = 0;

    /// <summary>
    /// Time of the last coin label refresh; it starts at 0, so the first refresh happens once
    /// Time.time passes 0.1.
    /// </summary>
    float timer_;

	// ------------------------------------------------------
	// Unity Function Override
	// ------------------------------------------------------

	/// <summary>
	/// Start
	/// </summary>
	void Start()
	{
		ShowItem();
	}

	/// <summary>
	/// Update
	/// </summary>
	void Update()
    {
        if (Time.time - timer_ > 0.1f)
        {
            // The custom format adds group separators and keeps one digit for zero: 1234567 shows
            // as "1,234,567", and 0 as "0".
            string baseString = String.Format("{0:###,###,###,###0}", Singleton<UserInfoManager>.Instance.TotalCoin);
            amountCoinLabel_.text = baseString;
            timer_ = Time.time;
        }
    }


	

	// ------------------------------------------------------
	// public function
	// ------------------------------------------------------
    public void SetScrollViewDepth(int depth)
    {
        scrollView_.depth = depth;
    }
	// ------------------------------------------------------
	// private - function
	// ------------------------------------------------------

	/// <summary>
	/// アイテムを表示
	/// </summary>
	void ShowItem()
	{
        for (int i = 0; i < shopItemItem_.Length; ++i)
        {
            // Item ids start at 1, so panel i uses master entry i+1 and the matching
            // Define.SkillItemIndex value.
            SkillItemMaster.SkillItemInfo info = SkillItemMaster.SkillInfoList[i + 1];
            string spriteName = GetItemSpriteName(i + 1);
            int haveCount = Singleton<UserInfoManager>.Instance.GetItemCount((Define.SkillItemIndex)(i + 1));

            // Each bundle holds 3 items priced at three unit prices, so a unit price of 50 shows
            // 150; OnBuyButton and RequestBuyItem use the same 3.
            shopItemItem_[i].SetData(i + 1, spriteName, info.name_, 3, haveCount, info.price_ * 3);
            shopItemItem_[i].OnBuyButton_ += OnBuyButton;
        }
	}
	
	/// <summary>
	/// アイテム購入ボタンイベント
	/// </summary>
	/// <param name="id">アイテムID</param>
	void OnBuyButton( int id )
	{
		buyItemId_ = id;

        // Uses the master price times 3, the same bundle price shown on the panel; a balance
        // exactly equal to it still allows the purchase.
        if (SkillItemMaster.SkillInfoList[id].price_ * 3 <= Singleton<UserInfoManager>.Instance.TotalCoin)
			Singleton<DialogManager>.Instance.AddDialog("DefaultYesNo", "購入する？", BuyItemAnswer, Dialog.Option.NONE);
		else
			Singleton<DialogManager>.Instance.AddDialog("DefaultYesNo", "コインショップに移動する？", MoveShopAnswer, Dialog.Option.NONE);
	}
	
	/// <summary>
	/// アイテム購入ダイアログコールバック
	/// </summary>
	/// <param name="buttonId">選択</param>
	void BuyItemAnswer(string buttonId)
	{
		if(buttonId == "Yes")
			RequestBuyItem();
	}
	
	/// <summary>
	/// ショップに移動ダイアログコールバック
	/// </summary>
	/// <param name="buttonId">選択</param>
	void MoveShopAnswer(string buttonId)
	{
		if(buttonId == "Yes")
		{
			// Reuses an open shop dialog if there is one, otherwise opens a new one, then switches
			// it to the coin tab.
			ShopDlg shopDlg = Singleton<DialogManager>.Instance.GetDialog<ShopDlg>("ShopDlg");
			if( shopDlg == null )
				shopDlg = Singleton<DialogManager>.Instance.AddDialog<ShopDlg>("ShopDlg", null, null, Dialog.Option.BLACK_MASK);

			shopDlg.OpenTab( ShopDlg.Tab.COIN );
		}
	}


    void OnEnable()
    {
        if(scrollView_)
            scrollView_.GetComponent<UIScrollView>().ResetPosition();
    }

    /// <summary>
    /// 画像名取得
    /// </summary>
    /// <param name="id">SkillItemId</param>
    string GetItemSpriteName(int id)
    {
        string itemName = string.Empty;
        // Maps each skill item to its sprite name; an id outside these five cases returns an empty
        // string.
        switch ((Define.SkillItemIndex)id)
        {
            case Define.SkillItemIndex.FREEZE:
                itemName = "battle_item_3";
                break;

            case Define.SkillItemIndex.INVINCIBLE:
                itemName = "battle_item_5";
                break;

            case Define.SkillItemIndex.SLOW:
                itemName = "battle_item_1";
                break;

            case Define.SkillItemIndex.METEO:
                itemName = "battle_item_2";
                break;

            case Define.SkillItemIndex.TORNADO:
                itemName = "battle_item_4";
                break;
        }
        return itemName;
    }

	// ------------------------------------------------------
	// private - network function
	// ------------------------------------------------------
	
    /// <summary>
    /// アイテム購入
    /// </summary>
	void RequestBuyItem()
	{
        APIItemBuyReq req   = new APIItemBuyReq();
		req.item_id			= buyItemId_;
		// count matches the bundle of 3 that ShowItem displays and prices.
		req.count			= 3;

        NetworkProcesser.SendProcess("buy_item/", req, ResponseItemBuy, true);
	}
	
	/// <summary>
	/// アイテム購入レスポンス
    /// </summary>
    void ResponseItemBuy(WWW respons)
    {
        // MAX_ITEM is passed to RecvProcess with the response; result 1617 below shows an OK
        // dialog instead of updating anything.
        APIItemBuyRes res = NetworkProcesser.RecvProcess<APIItemBuyRes>(respons, new ResponseCode[] { ResponseCode.MAX_ITEM });
        if (res.result == 0)
        {
            // ユーザーパラメータにコインとアイテム個数反映
            Singleton<UserInfoManager>.Instance.FreeCoin = res.field[0].player[0].coin_free;
            // The coin counts and the item's count come from the first entries of the reply and
            // replace the local values.
            Singleton<UserInfoManager>.Instance.Coin = res.field[0].player[0].coin;
            Singleton<UserInfoManager>.Instance.SetItemsUser((Define.SkillItemIndex)res.field[0].item[0].item_id, res.field[0].item[0].count);

            // コイン表示の更新
            amountCoinLabel_.text = string.Empty + Singleton<UserInfoManager>.Instance.TotalCoin;
            
            // アイテム所持数表示の更新
            int amount = Singleton<UserInfoManager>.Instance.GetItemCount((Define.SkillItemIndex)buyItemId_);
            // The panel index is the item id minus 1, the reverse of the mapping in ShowItem; the
            // coin label set just above is reformatted by Update on its next refresh.
            shopItemItem_[buyItemId_-1].SetHaveCount(amount);
            base.transform.parent.GetComponent<ShopDlg>().UpdateLabel();

            // コインショップログ
            EventLog(res.field[0].item[0].item_id);
        }
        else if (res.result == 1617)
        {
            Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "これ以上持てないゾ", null, Dialog.Option.NONE);
        }
    }

    /// <summary>
    /// ログ送信
    /// </summary>
    /// <param name="id">とりあえずアイテムのIDでいいや</param>
    void EventLog(int id)
    {
        // コインショップログ
        switch ((Define.SkillItemIndex)id)
        {
            // Each skill item maps to its own analytics event label; an id outside the five cases
            // sends nothing.
            case Define.SkillItemIndex.FREEZE:
                CLog.Log("FiveRocks.TrackEvent : aitem_buy_time", CLog.LEVEL.NORMAL);
				FiveRocksUnity.FiveRocks.TrackEvent("aitem_buy", "time"); // event name
                break;

            case Define.SkillItemIndex.TORNADO:
                CLog.Log("FiveRocks.TrackEvent : aitem_buy_tonado", CLog.LEVEL.NORMAL);
				FiveRocksUnity.FiveRocks.TrackEvent("aitem_buy", "tonado"); // event name
                break;

            case Define.SkillItemIndex.METEO:
                CLog.Log("FiveRocks.TrackEvent : aitem_buy_meteo", CLog.LEVEL.NORMAL);
				FiveRocksUnity.FiveRocks.TrackEvent("aitem_buy", "meteo"); // event name
                break;

            case Define.SkillItemIndex.SLOW:
                CLog.Log("FiveRocks.TrackEvent : aitem_buy_slow", CLog.LEVEL.NORMAL);
				FiveRocksUnity.FiveRocks.TrackEvent("aitem_buy", "slow"); // event name
                break;

            case Define.SkillItemIndex.INVINCIBLE:
                CLog.Log("FiveRocks.TrackEvent : aitem_buy_invincible", CLog.LEVEL.NORMAL);
				FiveRocksUnity.FiveRocks.TrackEvent("aitem_buy", "invincible"); // event name
                break;
        }
    }
}
