/*
 * Shows one friend's nickname, level and photo; on click it opens FriendTeamInfoDlg initialized
 * with that friend's id, nickname and level.
 */
using UnityEngine;

public class FriendInfoItemInStageDlg : MonoBehaviour {
	[SerializeField]
  private UILabel userInfoLabel_;
	[SerializeField]
  private UILabel lvLabel_;
	[SerializeField]
  private UITexture userPhotoTex_;
  
  /// <summary>
  /// Kept from SetInfo for use by OnInfoClick, so SetInfo must run first.
  /// </summary>
  private FriendInfo frinfo;

  public void SetInfo( FriendInfo info, Texture photo )
  {
    frinfo = info;

    userInfoLabel_.text = info.nickname_;
    lvLabel_.text = "Lv." + info.level_.ToString ();
    userPhotoTex_.mainTexture = photo;
  }

  public void OnInfoClick()
  {
	  GameObject dlgObj = DialogManager.Instance.AddDialog( "FriendTeamInfoDlg", string.Empty, null, Dialog.Option.BLACK_MASK );
    if ( dlgObj != null )
    {
		  dlgObj.GetComponent<FriendTeamInfoPanel>().InitPanel( frinfo.friendId_, frinfo.nickname_, frinfo.level_ );
    }
  }

}
