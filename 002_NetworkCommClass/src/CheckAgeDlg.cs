/*
 * Asks the buyer's age before a purchase. A base panel offers under 16, 16 to 19, or 20 and over.
 * The first two choices show a parental-consent panel whose Yes opens a confirmation; the
 * 20-and-over choice asks for confirmation at once. A confirmed yes closes the dialog and calls
 * the callback with true, while any other answer returns to the base panel. The Close override
 * also calls the callback with false.
 */
using UnityEngine;

public class CheckAgeDlg : DialogBase
{
  public GameObject basePanel;
  public GameObject check16under;
  public GameObject check19under;

  /// <summary>
  /// Age bracket last picked (16, 19 or 20), read by OnAgeCheckYes to choose the confirmation
  /// message.
  /// </summary>
  private int selectAge;

  private string itemName;

  public delegate void OnCallbackCheckAge( bool byes );
  public OnCallbackCheckAge callbackFunc = null;

  // Use this for initialization
  public override void Start()
  {
    base.Start();
    ResetBase();
  }

  public void SetCallback( OnCallbackCheckAge callback , string name )
  {
    callbackFunc = callback;
    itemName = name;

    // The label is found by the child name CommentLabel. SetCallback should run before any age
    // button, because itemName also fills the later panels' messages.
    basePanel.transform.FindChild("CommentLabel").GetComponent<UILabel>().text = string.Format("[cdfdcc]未成年者が[69f904]「{0}」[cdfdcc]を購入する場合、保護者（親権者）の同意が必要です。\n年齢確認のために、あなたの年齢を選択してください。", itemName );
  }

  private void ResetBase()
  {
    basePanel.SetActive( true );
    check16under.SetActive( false );
    check19under.SetActive( false );
  }
  
  public void OnCheck16Click()
  {
    basePanel.SetActive( false );
    check16under.SetActive( true );

    check16under.transform.FindChild( "CommentLabel" ).GetComponent<UILabel>().text = string.Format("[cdfdcc]20さいになるまで、[69f904]「{0}」[cdfdcc]をかうためには、おとうさんや\u3000おかあさんの\u3000おゆるしが\u3000ひつようです。\n\n[69f904]「{0}」[cdfdcc]を\u3000かうためには、ほんものの\u3000おかねを\u3000つかうことを\u3000わかっていますか？\n\n[69f904]「{0}」[cdfdcc]を\u3000かうことを\u3000おはなしして、おとうさんや\u3000おかあさんのおゆるしを\u3000もらっていますか？", itemName );

    selectAge = 16;
  }
  public void OnCheck19Click()
  {
    basePanel.SetActive( false );
    check19under.SetActive( true );

    check19under.transform.FindChild( "CommentLabel" ).GetComponent<UILabel>().text = string.Format("[cdfdcc]20歳未満のお客様が[69f904]「{0}」[cdfdcc]を買うにあたり、保護者\n（親権者）の同意が必要です。\n[69f904]「{0}」[cdfdcc]の購入について、保護者の同意を得ていますか？", itemName );

    selectAge = 19;
  }
  public void OnCheck20Click()
  {
    basePanel.SetActive( false );

    selectAge = 20;

    DialogManager.Instance.AddDialog("DefaultYesNo","20歳以上で間違いありませんか？",OnCallbackConfirm);

  }

  public void OnAgeCheckYes()
  {
    // When selectAge is 20 or was never set, no confirmation opens.
    if ( 16 == selectAge )
    {
      DialogManager.Instance.AddDialog("DefaultYesNo","16歳未満で間違いありませんか？",OnCallbackConfirm);
    }
    else if( 19 == selectAge )
    {
      DialogManager.Instance.AddDialog("DefaultYesNo","16歳-19歳で間違いありませんか？",OnCallbackConfirm);
    }
  }

  public void OnAgeCheckNo()
  {
    ResetBase();
  }

  private void OnCallbackConfirm( string id )
  {
    // The button id is lower-cased before comparing, so Yes and yes both count.
    if ( id.ToLower() == "yes" )
    {
      Close();
      if ( callbackFunc != null )
      {
        callbackFunc( true );
      }
    }
    else
    {
      // Any other answer drops the choice and shows the base panel again.
      ResetBase();
    }
  }

  public override void Close(bool bAnimation=true)
  {
    base.Close(bAnimation);

    if ( callbackFunc != null )
    {
      callbackFunc( false );
    }
  }
}
