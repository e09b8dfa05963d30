/*
 * Builds a paged collection browser. On start it fills the package grid with one scroll item per
 * collection id from CollectionManager, then fills the unit grid with the first collection's
 * units. Each frame, Update checks which package item the centering component holds in the middle;
 * when that item changes, it rebuilds the unit grid and the page label for it. centerObject_ links
 * the two halves: it starts as the first item and then follows the last centered one.
 */
using UnityEngine;
using System.Collections.Generic;


public class CollectionPanel : MonoBehaviour {
    public GameObject collectUnitItemPrefab_;
    public GameObject collectScrollItemPrefab_;
    public UIGrid collectionPackageGrid_;
    public UIGrid collectionUnitGrid_;
    UICenterOnChild center_;
    /// <summary>
    /// The last package item known to be centered. It stays null when there are no collections,
    /// which keeps Update idle.
    /// </summary>
    GameObject centerObject_;

    public UILabel currentPageLabel_;
    public UILabel maxPageLabel_;
    
    void Start()
    {
        center_ = collectionPackageGrid_.GetComponent<UICenterOnChild>();
        InitCollectionPackageScrollView();
    }

    void InitCollectionPackageScrollView()
    {
        // Destroy is deferred to the end of the frame, so childCount stays constant while the old
        // children are cleared.
        for (int i = 0; i < collectionPackageGrid_.transform.childCount; i++)
        {
            Destroy(collectionPackageGrid_.transform.GetChild(i).gameObject);
        }

        List<int> idList = Singleton<CollectionManager>.Instance.GetCollectionIdList();
        if(idList == null) {
            CLog.Log("Collection List Null", CLog.LEVEL.WARNING);
            return;
        }

        for (int i = 0; i < idList.Count; i++)
        {
            GameObject g = NGUITools.AddChild(collectionPackageGrid_.gameObject, collectScrollItemPrefab_);
            g.GetComponent<CollectionScrollItem>().InitItem(idList[i],Singleton<CollectionManager>.Instance.GetCollection(idList[i]).imageUrl_,
            Singleton<CollectionManager>.Instance.GetCollection(idList[i]).unitList_);
            // Seeding with the first item matches the unit list built below, so Update only
            // rebuilds once a different item is centered.
            if(i == 0) {
                centerObject_ = g;
            }
        }

        if(idList.Count > 0) {
            InitCollectUnitList(idList[0]);
        }

        currentPageLabel_.text = "1";
        // With three ids the labels read "1" and "/3".
        maxPageLabel_.text = "/" + idList.Count.ToString();
        collectionPackageGrid_.repositionNow = true;
    }

    void InitCollectUnitList(int collectionId)
    {
        for (int i = 0; i < collectionUnitGrid_.transform.childCount; i++)
        {
            Destroy(collectionUnitGrid_.transform.GetChild(i).gameObject);
        }

        CollectionManager.Collection c = Singleton<CollectionManager>.Instance.GetCollection(collectionId);
        if(c == null) return;
        for (int i = 0; i < c.unitList_.Count; i++)
        {
            GameObject g = NGUITools.AddChild(collectionUnitGrid_.gameObject, collectUnitItemPrefab_);
            g.GetComponent<CollectionUnitItem>().InitItem(c.unitList_[i],
            Singleton<UserInfoManager>.Instance.CheckUnitCollection(c.unitList_[i]));
        }

        collectionUnitGrid_.repositionNow = true;

    }

    void Update()
    {
        if(centerObject_ == null) return;
        // Comparing against the last seen item means the unit grid is rebuilt once per change of
        // centered collection, not every frame.
        if(center_.centeredObject != centerObject_) {
           centerObject_ = center_.centeredObject;
           InitCollectUnitList(centerObject_.GetComponent<CollectionScrollItem>().CollectionId);
           // The page label shows the centered item's CollectionId rather than its position in the
           // list.
           currentPageLabel_.text = centerObject_.GetComponent<CollectionScrollItem>().CollectionId.ToString();
        }
    }
}
