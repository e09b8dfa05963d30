/*
 * Shows one collection row (its title, reward count and a small icon per unit) and lets the player
 * claim the collection reward. InitItem checks whether every listed unit is collected. If so and
 * the reward is already taken, it shows a static mark; if not yet taken, it plays the mark's scale
 * tween after 0.2 seconds; otherwise it disables the reward button. A click sends a
 * collection_reward request. Success opens the reward dialog, applies the reward and hides the
 * button, while the listed limit codes show a notice.
 */
using UnityEngine;
using System.Collections.Generic;

public class CollectionScrollItem : MonoBehaviour {
    [SerializeField] private UIButton rewardButton_;
    
    [SerializeField] private GameObject collectEffect_;
    
    public UILabel titleLabel_;
	
	public UILabel rewardCountLabel_;
	
	/// <summary>
	/// Set by InitItem and sent as collection_id in the reward request.
	/// </summary>
	int collectionId_;
	
	string mainImageUrl_;
	
	public UIGrid grid_;
	
	public GameObject itemPrefab;
	public int CollectionId {
		get{ return collectionId_; }
	}
	
	public void InitItem(int collectionId, string mainImageUrl, List<int> unitIdList)
	{
		collectionId_ = collectionId;
		titleLabel_.text = Singleton<CollectionManager>.Instance.GetCollection(collectionId).title_;
		rewardCountLabel_.text = Singleton<CollectionManager>.Instance.GetCollection(collectionId).rewardCount_.ToString();
		
		// Starts true, so an empty unitIdList counts as complete; the loop stops at the first
		// uncollected unit.
		bool bAll_ = true;
		for(int i = 0; i < unitIdList.Count; ++i)
		{
			if(!Singleton<UserInfoManager>.Instance.CheckUnitCollection(unitIdList[i]))
			{
				bAll_ = false;
				break;
			}
		}
		
		if(bAll_)
		{
			if(Singleton<CollectionManager>.Instance.IsRecvReward(collectionId_))
			{
				rewardButton_.gameObject.SetActive(false);
				// The tween is turned off so an already claimed collection shows the mark at rest.
				collectEffect_.GetComponent<TweenScale>().enabled = false;
				collectEffect_.SetActive(true);
			}
			else
			{
				Invoke("InvokeCompleteMark", 0.2f);
				
			}
		}
		else
		{
			collectEffect_.SetActive(false);
			rewardButton_.SetState(UIButtonColor.State.Disabled, true);
			// Turning off the collider as well as the disabled look stops the button from
			// receiving clicks.
			rewardButton_.collider2D.enabled = false;
		}
		
		
		// Adds one CollectionUnitItemSmall per id under the grid; each sets its own collected
		// look.
		foreach(int id_ in unitIdList)
		{
			GameObject go_ = NGUITools.AddChild(grid_.gameObject, itemPrefab);
			
			go_.GetComponent<CollectionUnitItemSmall>().InitItem(id_);
		}
	}
	
	void InvokeCompleteMark()
	{
		collectEffect_.SetActive(true);
		collectEffect_.GetComponent<TweenScale>().enabled = true;
		collectEffect_.GetComponent<TweenScale>().Play();
	}
	
	public void OnRewardButtonClick()
    {
        RequestCollectionReward();
    }
	
	void RequestCollectionReward()
    {
        APICollectionRewardReq sendData = new APICollectionRewardReq();
        sendData.collection_id = collectionId_;
        NetworkProcesser.SendProcess("collection_reward/", sendData, ResponseCollectionReward);
    }
    
    void ResponseCollectionReward(WWW respons)
    {
        // The listed codes are the non-success results handled by the branches below.
        APICollectionRewardRes response = NetworkProcesser.RecvProcess<APICollectionRewardRes>(
			respons, 
			new ResponseCode[]{
				ResponseCode.OVER_PLAYER_UNIT_COUNT,
				ResponseCode.MAX_CLEAR_TICKET,
				ResponseCode.MAX_HEART,
				ResponseCode.MAX_RAID_HEART,
				ResponseCode.MAX_SEAL,
				ResponseCode.MAX_COIN});
        
        if(response.result == (int)ResponseCode.SUCCESS)
        {
        	// Only the first reward of the first field is handed on; a null or empty reward list
        	// leaves the button and state unchanged.
        	if(response.field[0].reward != null && response.field[0].reward.Count >0 )
            {
                ReceiveProcess(response.field[0].collection_id, response.field[0].reward[0]);
            }
        }
        else if(response.result == (int)ResponseCode.OVER_PLAYER_UNIT_COUNT)
        {
        	Singleton<DialogManager>.Instance.AddDialog("DefaultOk",
                "これ以上キャラを増やせないゾ。強化するかお別れしなきゃ！"
                , null, Dialog.Option.NONE);
        }
        else if(response.result == (int)ResponseCode.MAX_CLEAR_TICKET
			|| response.result == (int)ResponseCode.MAX_HEART
			|| response.result == (int)ResponseCode.MAX_RAID_HEART
			|| response.result == (int)ResponseCode.MAX_SEAL
			|| response.result == (int)ResponseCode.MAX_COIN)
		{
			Singleton<DialogManager>.Instance.AddDialog("DefaultOk",
                "これ以上持てないゾ"
                , null, Dialog.Option.NONE);
		}
    }
    
    void ReceiveProcess(int collectionId, NetworkCommClass.Reward reward)
    {
        GameObject go_;
        
        go_ = Singleton<DialogManager>.Instance.AddDialog("RecvRewardDlg", string.Empty
                , null, Dialog.Option.NONE);
        
        go_.GetComponent<RecvRewardDlg>().SetRewardData(reward);

        // UNIT rewards add a unit built from the reward's ids and level; SEAL rewards overwrite
        // FreeSeal; other types only appear in the dialog.
        switch(reward.reward_type)
        {
        case "UNIT":
            Singleton<UserInfoManager>.Instance.AddUnit(
					new PlayerUnitData(reward.id, reward.unit_id, 0, reward.level, 0),true);
            break;
        case "SEAL":
			Singleton<UserInfoManager>.Instance.FreeSeal = reward.android_seal_free;
			break;
        }
		
		// Records the claim so a later InitItem takes the already received branch and shows the
		// static mark.
		Singleton<CollectionManager>.Instance.RecvReward(collectionId);
		rewardButton_.gameObject.SetActive(false);
    }
}
