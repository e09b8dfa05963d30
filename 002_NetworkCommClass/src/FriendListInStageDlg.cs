/*
 * Dialog that adds one friend row to a grid for each AddFriend call and passes the friend's info
 * and photo to that row.
 */
using UnityEngine;

public class FriendListInStageDlg : DialogBase {

  [SerializeField]
  private GameObject itemPrefab_;
  [SerializeField]
  private UIGrid grid_;

  public void AddFriend( FriendInfo friendInfo , Texture friendPhoto )
  {
    GameObject child = NGUITools.AddChild( grid_.gameObject, itemPrefab_ );
    string frendinfo = "Lv." + friendInfo.level_ + "  " + friendInfo.nickname_;
    child.GetComponent<FriendInfoItemInStageDlg>().SetInfo( friendInfo, friendPhoto);
    // Asks for a grid layout after each row is added.
    grid_.repositionNow = true;
  }
}
