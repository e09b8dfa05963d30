/*
 * Shows the week of daily bonus cells, plays the award sequence for the current day and reports
 * clicks to a caller. ShowPanel fades the panel in, builds one cell per reward and schedules
 * InvokeGetBonus. That method plays a sound, stamps the awarded cell and, two seconds later,
 * reveals the message label. HidePanel fades the panel out and deactivates it once the tween's
 * duration has passed.
 */
using UnityEngine;
using System.Collections.Generic;

public class DailyBonusPanel : MonoBehaviour {
	public delegate void EventCallback(string eventMsg);
	private EventCallback eventCallback_;

	public GameObject itemPrefab_;
	public UIGrid itemGrid_;

	[SerializeField]
	private UILabel getLabel_;

	[SerializeField]
	private UILabel remindDayLabel_;

	private DailyBonusItemUI getIndexOb_;

	void Start () {

		getLabel_.text = "デイリーボーナスをゲットしたゾ！" + "\n" +
						 "プレゼントで確認してみれば？";
	}
	
	public void ShowPanel(List<DailyBonusItem> itemList, int getIndex, EventCallback callback){
		eventCallback_ = callback;

		gameObject.SetActive(true);
		GetComponent<TweenAlpha>().PlayForward();

		int intervalCounter = 0;
		// Cells before getIndex are stamped as already taken, the cell at getIndex is the one
		// awarded now, and later cells are not ready. For example, getIndex 2 gives days 1-2 used,
		// day 3 rewarded and days 4-7 pending.
		for(int i = 0; i < itemList.Count; ++i){
			GameObject itemOb = NGUITools.AddChild(itemGrid_.gameObject, itemPrefab_);
			if(intervalCounter < getIndex){
				itemOb.GetComponent<DailyBonusItemUI>().InitItem(i+1, this, itemList[i], DailyBonusItemUI.ITEM_STATE.USED);
			}else if(intervalCounter == getIndex){
				itemOb.GetComponent<DailyBonusItemUI>().InitItem(i+1, this, itemList[i], DailyBonusItemUI.ITEM_STATE.REWARD);
				getIndexOb_ = itemOb.GetComponent<DailyBonusItemUI>();
				Invoke("InvokeGetBonus", 0.5f);
			}else{
				itemOb.GetComponent<DailyBonusItemUI>().InitItem(i+1, this, itemList[i], DailyBonusItemUI.ITEM_STATE.NOT_READY);
			}
			intervalCounter++;
		}

		itemGrid_.repositionNow = true;
	}

	public void HidePanel(){
		GetComponent<TweenAlpha>().PlayReverse();
		Invoke("InvokeDisable", GetComponent<TweenAlpha>().duration); 
	}

	public void SetRemindDay(int day){
		remindDayLabel_.text = string.Format("ボーナスリセットまで残り日 : {0} 日", day);
	}

	void InvokeDisable(){
		gameObject.SetActive(false);
	}

	void InvokeGetBonus(){		
		Singleton<SoundManager>.Instance.PlayEffect(SoundManager.EFFECT_INDEX.DAILY_BONUS, false);

		getIndexOb_.GetBonus();

		Invoke("ShowMsgLabel", 2.0f);

	}

	void ShowMsgLabel(){
		getLabel_.gameObject.SetActive(true);
	}

	public void OnClick(){
		if(eventCallback_ != null){
			eventCallback_("OnClick");
		}
	}

}
