/*
 * One event row: InitItem stores the event id and image URL and starts downloading the icon, and
 * the two buttons report the stored id through their actions.
 */
using UnityEngine;
using System.Collections;

public class EventStagePopupItem : MonoBehaviour
{
  public System.Action<int> OnDetailButton_;
  public System.Action<int> OnSiteButton_;

  private int eventId_;
  public UITexture eventIconTexture;
  public UILabel eventName;
  private string eventImageUrl;

  // Use this for initialization
  void Start ()
  {

  }

  public void InitItem( APIEventStageAllRes.Field content )
  {
    eventId_ = content.event_id;
    eventImageUrl = content.event_image_url;
    // The coroutine is started by name, so this string must match the method name.
    StartCoroutine( "ImageLoadFromWeb" );
  }

  IEnumerator ImageLoadFromWeb()
  {
    WWW www = new WWW( eventImageUrl );
    yield return www;
    // On a download error the icon keeps its current texture.
    if ( www.error == null )
    {
      eventIconTexture.mainTexture = www.texture;

      eventIconTexture.keepAspectRatio = UIWidget.AspectRatioSource.Free;
      eventIconTexture.MakePixelPerfect();
    }
  }

  public void OnDetail()
  {
    if ( OnDetailButton_ != null )
    {
      OnDetailButton_( eventId_ );
    }
  }

  public void OnSite()
  {
    if ( OnSiteButton_ != null )
    {
      OnSiteButton_( eventId_ );
    }
  }
}
