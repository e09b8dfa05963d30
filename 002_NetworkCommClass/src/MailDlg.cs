/*
 * Shows one gift mail. Deleting asks for confirmation and sends gift_delete_mail/ with the stored
 * id; on OK it reports the id through OnDeleteCallback_ and closes.
 */
using UnityEngine;

public class MailDlg : DialogBase
{
	[SerializeField]
  private UILabel titleLabel_ = null;
	[SerializeField]
  private UILabel bodyLabel_ = null;

  private long giftId_;

  public System.Action<long> OnDeleteCallback_;

  public void SetData( long id, string title, string body )
  {
    // Kept for the delete request and for the callback.
    giftId_ = id;
    titleLabel_.text = title;
    bodyLabel_.text = body;
  }

  public void OnDelete()
  {
    DialogManager.Instance.AddDialog( "DefaultYesNo", "本当に消していい？", ComfirmDeleteMsgboxCallback );
  }

  private void ComfirmDeleteMsgboxCallback( string buttonId )
  {
    if ( buttonId == "Yes" )
    {
      RequestDeleteMail();
    }
  }

  private void RequestDeleteMail()
  {
    APIGiftDeleteMailReq request = new APIGiftDeleteMailReq();
    request.gift_id = giftId_;
    NetworkProcesser.SendProcess( "gift_delete_mail/", request, ResponsGiftDeleteMail );
  }

  private void ResponsGiftDeleteMail( WWW respons )
  {
    APIGiftDeleteMailRes response = NetworkProcesser.RecvProcess<APIGiftDeleteMailRes>( respons );
    if ( response.result == (int)ResponseCode.OK )
    {
      // The dialog closes only when a delete callback is set.
      if ( OnDeleteCallback_ != null )
      {
        OnDeleteCallback_( giftId_ );
        Close( false );
      }
    }
  }

}
