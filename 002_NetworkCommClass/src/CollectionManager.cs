/*
 * Registry of collections keyed by id, plus a record of which collections' rewards have been
 * received; both dictionaries are created in OnAwake, which every other method relies on.
 */
using UnityEngine;
using System.Collections.Generic;

public class CollectionManager : Singleton<CollectionManager>
{
	public class Collection
	{
		public int id_;
		public string title_;
		public string imageUrl_;
		public List<int> unitList_;
		public int rewardId_;
		public string rewardType_;
		public int rewardCount_;
	}

	private Dictionary<int, Collection> collectionList_;
	private Dictionary<int, bool> recvRewardList_;
	protected override void OnAwake ()
	{
		DontDestroyOnLoad(this);
		collectionList_ = new Dictionary<int, Collection> ();
		recvRewardList_ = new Dictionary<int, bool>();
	}

	public void AddCollection(int id, string title, string imageUrl, List<int> unitList, int rewardId, string rewardType, int rewardCount)
	{
		// The first registration of an id wins and later duplicates are ignored; the unit list is
		// stored by reference.
		if (!collectionList_.ContainsKey (id)) {
			Collection item = new Collection();
			item.id_ = id;
			item.title_ = title;
			item.imageUrl_ = imageUrl;
			item.unitList_ = unitList;
			item.rewardId_ = rewardId;
			item.rewardType_ = rewardType;
			item.rewardCount_ = rewardCount;			
			collectionList_.Add(id, item);
		}
	}

	public Collection GetCollection(int id)
	{
		if (collectionList_.ContainsKey (id)) {
			return collectionList_[id];
		} else {
			return null;
		}
	}

	public int GetCollectionTotalCount()
	{
		return collectionList_.Count;
	}

	public List<int> GetCollectionIdList()
	{
		// Returns a new list of the keys, so callers can change it without touching the registry.
		return new List<int>(collectionList_.Keys);
	}

	/// <summary>
	/// Only ever records true, so repeated calls have the same effect.
	/// </summary>
	public void RecvReward(int id)
	{
		if (!recvRewardList_.ContainsKey (id)) {
			recvRewardList_.Add(id, true);
		} else {
			recvRewardList_[id] = true;
		}
	}

	public bool IsRecvReward(int id)
	{
		if (recvRewardList_.ContainsKey (id)) {
			return recvRewardList_[id];
		} else {
			return false;
		}
	}


}
