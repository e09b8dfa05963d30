/*
 * Each time the object is enabled, shows either the friend panel or the empty-list panel,
 * depending on whether UserInfoManager holds any friends. When friends exist, the grid is rebuilt
 * with one row per friend, and each row gets that friend's data and photo.
 */
using UnityEngine;

public class FriendScrollViewPanel : MonoBehaviour
{
    public UIGrid uiGrid_;

    public GameObject         friendScrollItem;
    [SerializeField] private GameObject friendPanel_;

    [SerializeField]
    private GameObject noFriendPanel_;

    private void OnEnable()
    {
        if(Singleton<UserInfoManager>.Instance.GetFriendList().Count > 0)
        {
            friendPanel_.SetActive(true);
            noFriendPanel_.SetActive(false);
            InitFriendScrollView();

        }
        else
        {
            friendPanel_.SetActive(false);
            noFriendPanel_.SetActive(true);
            
        }
        
    }


    public void InitFriendScrollView()
    {

        // Destroy is deferred to the end of the frame, so childCount stays fixed during this loop
        // and every old row is removed.
        for (int i = 0; i < uiGrid_.transform.childCount; i++)
        {
            Destroy(uiGrid_.transform.GetChild(i).gameObject);
        }

        foreach (FriendInfo info in Singleton<UserInfoManager>.Instance.GetFriendList())
        {
            GameObject item = NGUITools.AddChild(uiGrid_.gameObject, friendScrollItem);

            item.GetComponent<FriendSceneFriendScrollItem>().InitItem(info, Singleton<UserInfoManager>.Instance.GetFriendPhoto(info.friendId_));
        }

        uiGrid_.repositionNow = true;
    }
    
}
