/*
 * Buy button for one gacha entry in the shop. InitItem binds the parent panel and a GachaInfo,
 * fills the labels, shows the coin or seal price icon, toggles the sibling bonus and event
 * markers, and starts loading the entry image. A click hands this button back to the parent panel,
 * which reads the info through GetGachaInfo. A separate handler asks the server for the entry's
 * probability table and opens a rate dialog with it.
 */
using UnityEngine;
using System.Collections;
/// <summary>
/// 상점에서 Zero스타디움 구매 버튼 컴포넌트.
/// </summary>
public class GachaBuyButton : MonoBehaviour
{
    public UILabel  nameLabel;
    public UILabel  descLabel;
    public UILabel  priceLabel;
    public UILabel  countLabel;
    public GameObject coinSprite;
    public GameObject sealSprite;
    public UISprite backgroundSprite;
 
    private GachaInfo gachaInfo_;

    private GachaShopMainPanel mainPanel_;

   
    public UITexture gachaTexture_;

    /// <summary>
    /// Sent as the gashapon id in the probability request; InitItem replaces the default 1 with the
    /// entry's id.
    /// </summary>
    public int gachaIndex = 1;

    /// <summary>
    /// 부모 패널과 ShopProduct (찬스별 가챠 값)로 Zero스타디움 정보 셋팅.
    /// </summary>
    /// <param name="parentPanel"></param>
    /// <param name="info"></param>
    public void InitItem(GachaShopMainPanel parentPanel, GachaInfo info)
    {
        mainPanel_ = parentPanel;
        gachaInfo_ = info;
        gachaIndex = info.id_;
        coinSprite.SetActive( false);
        sealSprite.SetActive( false);
        // Coin price takes precedence: a positive coin price is shown with the coin icon,
        // otherwise the seal price is shown, even when it is zero.
        if( info.coin_ > 0)
        {
            coinSprite.SetActive(true);
            priceLabel.text = info.coin_.ToString();
        }
        else
        {
            sealSprite.SetActive( true);
            priceLabel.text = info.seal_.ToString();
        }

        // The bonus badge depends on the draw count and is looked up among the button's siblings.
        // A count of 10 or more shows +2, 6 to 9 shows +1, and 5 or less hides the badge.
        if( info.count_ > 9)
        {
            transform.parent.FindChild("bonus").gameObject.SetActive( true);
            transform.parent.FindChild("bonus").FindChild("Label").GetComponent<UILabel>().text = "+2";
        }
        else if( info.count_ > 5)
        {
            transform.parent.FindChild("bonus").gameObject.SetActive( true);
            transform.parent.FindChild("bonus").FindChild("Label").GetComponent<UILabel>().text = "+1";
        }
        else
        {
            transform.parent.FindChild("bonus").gameObject.SetActive( false);
        }

       

        // Turns literal backslash-n sequences in the server text into real line breaks.
        nameLabel.text = info.name_.Replace("\\n" , "\n");
        descLabel.text = info.description_.Replace("\\n", "\n");
        countLabel.text = info.count_.ToString();
       
        if (info.bEvent)
            transform.parent.FindChild("event").gameObject.SetActive(true);
        else
            transform.parent.FindChild("event").gameObject.SetActive(false);

        StartCoroutine("ImageLoadFromWeb");

    }



    IEnumerator ImageLoadFromWeb()
    {
        // Appending the current tick count makes each request URL unique, so a cached copy of the
        // image is not reused.
        string time = "" + System.DateTime.Now.Ticks;
        WWW www = new WWW(gachaInfo_.image_url_ + "?" + time );
        yield return www;

        // On a failed download the texture is left unchanged.
        if (www.error == null)
        {
            
            
            gachaTexture_.mainTexture = www.texture;
            gachaTexture_.keepAspectRatio = UIWidget.AspectRatioSource.Free;
            gachaTexture_.MakePixelPerfect();
            // MakePixelPerfect first sizes the widget to the image. The longer side is then fixed
            // at 155 and the other side follows the locked ratio, so a 310x200 image becomes
            // 155x100.
            if (gachaTexture_.width > gachaTexture_.height)
            {
                gachaTexture_.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
                gachaTexture_.width = 155;
            }
                
            else
            {
                gachaTexture_.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
                gachaTexture_.height = 155;
            }
        }
        
            
    }

    public GachaInfo GetGachaInfo()
    {
        return gachaInfo_;
    }

    /// <summary>
    /// Uses the same rule as InitItem: the coin price when it is positive, otherwise the seal
    /// price.
    /// </summary>
    public int GetPrice()
    {
        if (gachaInfo_.coin_ > 0)
            return gachaInfo_.coin_;
        else
            return gachaInfo_.seal_;
    }

    public void OnGachaProbabilityInfo()
    {
        RequestProbablityInfo();
    }

    private void RequestProbablityInfo()
    {
        APIGashaponProbabilityReq req = new APIGashaponProbabilityReq();
        req.gashapon_id = gachaIndex;
        Debug.Log(gachaIndex);
        NetworkProcesser.SendProcess("gashapon_probability/", req, ResponsProbablityInfo);

    }

    private void ResponsProbablityInfo(WWW respons)
    {
         APIGashaponProbabilityRes response = NetworkProcesser.RecvProcess<APIGashaponProbabilityRes>(respons);

        // Only a zero result opens the rate dialog.
        if (response.result == 0)
        {
            
            GameObject gashapongRate = Singleton<DialogManager>.Instance.AddDialog("GashapongRateDlg", string.Empty, null, Dialog.Option.BLACK_MASK);

            gashapongRate.GetComponent<GashapongRateDlg>().Init(response.field );

            
        }
        
    }
    void OnClick()
    {
        mainPanel_.OnBuyGachaClickButton(this);
    }
}
