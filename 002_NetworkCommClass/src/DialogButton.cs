/*
 * Button on a dialog that sends its configured name to the target dialog's OnButtonClick and, when
 * close_ is set, closes that dialog afterwards.
 */
using UnityEngine;

public class DialogButton : MonoBehaviour
{
	[SerializeField]
  private GameObject targetDialog_;
	[SerializeField]
  private string buttonName_;
	[SerializeField]
  private bool close_;

  private void OnClick()
  {
    targetDialog_.GetComponent<DialogBase>().OnButtonClick( buttonName_ );

    if ( close_ == true && targetDialog_ != null )
    {
      targetDialog_.GetComponent<DialogBase>().Close();
    }
  }

}
