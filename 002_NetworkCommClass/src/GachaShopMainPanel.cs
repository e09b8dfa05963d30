/*
 * Runs the shop's gacha list. On start it requests every gacha entry from the server, turns each
 * into a GachaInfo and adds one buy button per entry to the grid. A buy click checks coins or
 * seals against the price and opens either a top-up prompt or a confirmation, and the
 * confirmation's Yes sends the draw request. The draw response updates the player's currencies and
 * units, fills the shared result list and loads the result scene. Three handlers open information
 * pages in a web view.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 상점 씬의 Zero스타디움 메인 패널 컴포넌트.
/// </summary>
public class GachaShopMainPanel : MonoBehaviour
{
    public GameObject gachaItemPrefab_;
    public GameObject gachaRareItemPrefab_;
    public UIGrid uiGrid_;

     
    [SerializeField]
    private GameObject webViewerUIOrin_;
    [SerializeField]
    private GameObject moveWebButtons_;


    private List<GachaInfo> gachaInfoList_;
    private GachaInfo selectedGachaInfo_;

    /// <summary>
    /// Set when a draw request is sent and cleared only by a failed response; after a successful
    /// draw it stays set while the scene changes.
    /// </summary>
    private bool bRequestGacha_;


    /// <summary>
    /// Serverlist가 null이면 초기화(씬 첫 로드시) 아니면 기존 데이터로 MakeGachaListUI 호출
    /// </summary>
    private  void Start()
    {
        if (gachaInfoList_ == null)
        {
            gachaInfoList_ = new List<GachaInfo>();
            RequestGashaponList();
        }
        else
            MakeGachaListUI();

        Singleton<SoundManager>.Instance.PlayAssetbundleBGM(SoundManager.BGM_INDEX.LOBBY);

        if (Singleton<GlobalSceneDataManager>.Instance.forReviewMode)
            moveWebButtons_.SetActive(false);

    }

    /// <summary>
    /// Request 가챠정보 to 서버
    /// </summary>
    private void RequestGashaponList()
    {
        APIGashaponAllReq req = new APIGashaponAllReq();

        NetworkProcesser.SendProcess("gashapon_all/", req, ResponsGashaponAll);
        
        
    }
    /// <summary>
    /// Response 가챠정보 from 서버
    /// </summary>
    /// <param name="respons"></param>
    private void ResponsGashaponAll(WWW respons)
    {
        APIGashaponAllRes response = NetworkProcesser.RecvProcess<APIGashaponAllRes>(respons);

        if (response.result == 0)
        {
			// Only the first field is read. Each list entry becomes a GachaInfo, marked as an
			// event when its id appears in event_list.
			for (int i = 0; i < response.field[0].list.Count; i++)
			{
				GachaInfo info = new GachaInfo();
                        info.id_ = response.field[0].list[i].id;
                        info.coin_ = response.field[0].list[i].coin;
                        info.seal_= response.field[0].list[i].seal;
                        info.count_= response.field[0].list[i].count;
                        info.name_ = response.field[0].list[i].name;
                        info.description_ = response.field[0].list[i].description;
                        info.image_url_ =  response.field[0].list[i].image_url;
                        info.bEvent = response.field[0].event_list.Contains(info.id_);
				gachaInfoList_.Add(info);
				
			}

            // Buttons are built only after a successful response; on failure the list stays empty
            // and the grid shows no buttons.
            MakeGachaListUI();
        }
    }



    /// <summary>
    /// 가챠구매 버튼(GachaBuyButton.cs).OnClick 시 호출 해당 가챠의 가격을 확인하여 스타 or 돈이 부족하면 상점이동 확인 팝업
    /// 충분하면 구매요청 팝업
    /// </summary>
    /// <param name="buttonObject"></param>
    public void OnBuyGachaClickButton(GachaBuyButton buttonObject)
    {
        // Ignores clicks while a draw request is outstanding.
        if (bRequestGacha_)
            return;

        selectedGachaInfo_ = buttonObject.GetGachaInfo();

        // A coin-priced entry is checked against TotalCoin and marks the draw as normal; otherwise
        // the seal price is checked against TotalSeal and marks it rare. For example, a 300-coin
        // entry with only 250 coins opens the top-up prompt and returns without asking for
        // confirmation.
        if (selectedGachaInfo_.coin_ > 0 )
        {
			if( Singleton<UserInfoManager>.Instance.TotalCoin < selectedGachaInfo_.coin_)
			{
				Singleton<DialogManager>.Instance.AddDialog("DefaultYesNo", "コインが足りないゾ。コインの交換をする?", CallbackCoinPanel  , Dialog.Option.NONE);
				return;
			}
            // The result scene reads this flag to choose the normal or rare star textures.
            Singleton<GlobalSceneDataManager>.Instance.bGashapongRare = false;
        }
        else
        {
            
            if (Singleton<UserInfoManager>.Instance.TotalSeal
                < selectedGachaInfo_.seal_)
            {
                Singleton<DialogManager>.Instance.AddDialog(
                    "DefaultYesNo", 
                    "ダイヤが足りないです。\nダイヤを購入しますか？",
                    CallbackSealPanel, 
                    Dialog.Option.NONE);
                return;
            }
            Singleton<GlobalSceneDataManager>.Instance.bGashapongRare = true;
        }
        
        Singleton<DialogManager>.Instance.AddDialog("DefaultYesNo", "本当にガチャする？", CallbackGashponBuy, Dialog.Option.NONE);
    }

    /// <summary>
    /// Skips the funds check and the confirmation, always marks the draw as rare and sends the
    /// request at once. RequestGashapon still blocks it while another request is outstanding.
    /// </summary>
    public void OnDirectBuyGachaClickButton(GachaBuyButton buttonObject)
    {
        Singleton<GlobalSceneDataManager>.Instance.bGashapongRare = true;
        selectedGachaInfo_ = buttonObject.GetGachaInfo();
        RequestGashapon();
    }

	/// <summary>
	/// 구매 확인 팝업 Dialog 콜백 함수
	/// </summary>
	/// <param name="id">구매 버튼 ID</param>
	void CallbackGashponBuy(string id)
	{
		if (id == "Yes") 
            RequestGashapon();
	}

	/// <summary>
	/// Reuses an open shop dialog if there is one, otherwise opens a new one, then switches to the
	/// coin tab.
	/// </summary>
	void CallbackCoinPanel( string buttonId )
	{
		if( buttonId == "Yes")
		{
			ShopDlg shopDlg = Singleton<DialogManager>.Instance.GetDialog<ShopDlg>("ShopDlg");
			if( shopDlg == null)
				shopDlg = Singleton<DialogManager>.Instance.AddDialog<ShopDlg>("ShopDlg", null , null, Dialog.Option.BLACK_MASK );
			shopDlg.OpenTab( ShopDlg.Tab.COIN );
		}
	}

    /// <summary>
    /// Works like the coin callback but opens the seal tab.
    /// </summary>
    void CallbackSealPanel(string buttonId)
    {
        if (buttonId == "Yes")
        {
            ShopDlg shopDlg = Singleton<DialogManager>.Instance.GetDialog<ShopDlg>("ShopDlg");
            if (shopDlg == null)
                shopDlg = Singleton<DialogManager>.Instance.AddDialog<ShopDlg>("ShopDlg", null, null, Dialog.Option.BLACK_MASK);
            shopDlg.OpenTab(ShopDlg.Tab.SEAL);
        }
        
    }

    /// <summary>
    /// 구매요청 API to 서버
    /// </summary>
    private void RequestGashapon()
    {
        // This second guard also covers the direct-buy path, which bypasses OnBuyGachaClickButton.
        if (bRequestGacha_)
            return;

        APIGashaponReq req = new APIGashaponReq();
		req.gashapon_id = selectedGachaInfo_.id_;
		CLog.Log("selectedGachaIndex_: " + selectedGachaInfo_.id_, CLog.LEVEL.NORMAL);
        
        CLog.Log("FiveRocks.TrackEvent : gachauser", CLog.LEVEL.NORMAL);
        // Records an analytics event for every draw request.
        FiveRocksUnity.FiveRocks.TrackEvent("gacha", "gachauser", 0);

        NetworkProcesser.SendProcess("gashapon/", req, ResponsGashapon);

        bRequestGacha_ = true;
    }
    /// <summary>
    /// 구매요청 Response from 서버
    /// </summary>
    /// <param name="respons"></param>
    private void ResponsGashapon(WWW respons)
    {
        // The shared result list is cleared before parsing, so the result scene sees only units
        // from this draw.
        Singleton<GlobalSceneDataManager>.Instance.gashapongUnitList.Clear();

        APIGashaponRes response = NetworkProcesser.RecvProcess<APIGashaponRes>(respons, new ResponseCode[]{ResponseCode.OVER_PLAYER_UNIT_COUNT});

        if (response.result == 0)
        {
			for (int i = 0; i < response.field[0].gashpon.Count; i++)
			{
				PlayerUnitData unita = new PlayerUnitData();
                        unita.UniqueID = response.field[0].gashpon[i].unit_unique_id;
                        unita.UnitId = response.field[0].gashpon[i].unit_id;
                        unita.Level = response.field[0].gashpon[i].level;
                        // The currency totals come from the first player record and are written on
                        // every loop pass with the same values each time.
                        Singleton<UserInfoManager>.Instance.Seal = response.field[0].player[0].android_seal;
                        Singleton<UserInfoManager>.Instance.FreeSeal = response.field[0].player[0].android_seal_free;
                        Singleton<UserInfoManager>.Instance.Coin = response.field[0].player[0].coin;
                        Singleton<UserInfoManager>.Instance.FreeCoin = response.field[0].player[0].coin_free;


				// Each unit is added to the player's collection and queued for the result scene.
				Singleton<UserInfoManager>.Instance.AddUnit(unita, true);

				Singleton<GlobalSceneDataManager>.Instance.gashapongUnitList.Add(unita);

                // Rarities 3 to 5 each send their own analytics event; other rarities send none.
                switch (Singleton<UnitInfoManager>.Instance.GetUnitInfo(unita.UnitId).rare)
                {
                    case 3:
                        CLog.Log("FiveRocks.TrackEvent : rare3get", CLog.LEVEL.NORMAL);
                        FiveRocksUnity.FiveRocks.TrackEvent("gacha", "rare3get", 0);
                        break;
                    case 4:
                        CLog.Log("FiveRocks.TrackEvent : rare4get", CLog.LEVEL.NORMAL);
                        FiveRocksUnity.FiveRocks.TrackEvent("gacha", "rare4get", 0);
                        break;

                    case 5:
                        CLog.Log("FiveRocks.TrackEvent : rare5get", CLog.LEVEL.NORMAL);
                        FiveRocksUnity.FiveRocks.TrackEvent("gacha", "rare5get", 0);
                        break;

                }

				
				
			}

			
			// An empty draw logs an error and stays in the shop without loading the result scene.
			if (Singleton<GlobalSceneDataManager>.Instance.gashapongUnitList.Count == 0)
            {
				CLog.Log("Gashapon Error " , CLog.LEVEL.ERROR);
				return;
			}
			
            Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.GACHA_RESULT_SCENE );
             
			
        }
        else if (response.result == 1208)
        {
            Singleton<DialogManager>.Instance.AddDialog("DefaultOk",
               "これ以上キャラを増やせないゾ。強化するかお別れしなきゃ！", null , Dialog.Option.NONE);
            bRequestGacha_ = false;
        }
		else 
		{
			bRequestGacha_ = false;
		}
    }
    /// <summary>
    /// 상품리스트 UI 제작.
    /// </summary>
    private void MakeGachaListUI()
    {
        int rareIndex = 0;
        //! 상품 구매버튼 그리드에 추가.

        foreach (GachaInfo info in gachaInfoList_)
        {
            // Entries with a positive seal price use the rare prefab and all others use the normal
            // prefab. In both prefabs the GachaBuyButton sits on a child named BuyButton.
            if (info.seal_ > 0)
            {
                GameObject gachaButton = NGUITools.AddChild(uiGrid_.gameObject, gachaRareItemPrefab_);
                GameObject product = gachaButton.transform.FindChild("BuyButton").gameObject;

                product.GetComponent<GachaBuyButton>().InitItem(this, info);

                product.name = "rare_gacha_button_" + rareIndex;
            }
            else
            {
                GameObject gachaButton = NGUITools.AddChild(uiGrid_.gameObject, gachaItemPrefab_);

                gachaButton.transform.FindChild("BuyButton").GetComponent<GachaBuyButton>().InitItem(this, info);
            }
         
      
        }
        
    
        uiGrid_.repositionNow = true;
     
    }

    public void OnPaymentLaw()
    {
        OpenWebUrl( "資金決済法に基づく情報提供", "http://mb.publisher.example/rule/settlement_shinchanbattle.aspx");
    }

    public void OnCommercialLaw()
    {
        OpenWebUrl( "特定商取引法に基づく表記", "http://mb.publisher.example/rule/tokusyo_shinchanbattle_Android.aspx" );
    }

    /// <summary>
    /// The three page handlers differ only in the title and address they pass to OpenWebUrl.
    /// </summary>
    public void OnGachaRate()
    {
        OpenWebUrl("ガチャ情報", "http://sp.publisher.example/shinchanbattle/notice/detail.aspx?no=40");
    }

    /// <summary>
    /// Each call instantiates a new web view from the serialized template and gives it the title
    /// and address.
    /// </summary>
    void OpenWebUrl(string title, string url )
    {
        GameObject obj = Instantiate(webViewerUIOrin_) as GameObject;
        obj.GetComponent<WebViewUI>().SetTitle(title);
        obj.GetComponent<WebViewUI>().SetUrl(url);
    }
}
