/*
 * Shows one big treasure's panel: three tabs, each tied by position to an entry of a list of big
 * treasure ids, and a row of small treasure slots for the selected tab. InitItem brightens the tab
 * text for every big treasure with at least three owned pieces, then selects the first tab. Each
 * tab handler switches the on/off children of all three tabs and refills the panel through
 * InitTreasureList. InitTreasureList also raises a flag when a slot holds a new piece, and
 * CollectCompleteAnimation reads that flag later.
 */
using UnityEngine;
using System.Collections.Generic;

public class BigTreasureItem : MonoBehaviour
{
	public GameObject[] tapList_;
	public UILabel locationLabel_;
	public UILabel funcLabel_;
	public SmallTreasureItem[] smallTreasureItemList_;
	public GameObject itemGetAnimation;
	private List<int> bigTresureIndexList_;
	private int currentBitTreasureIndex_;
	/// <summary>
	/// Set by InitTreasureList when any shown small piece carries a new mark; only
	/// CollectCompleteAnimation clears it.
	/// </summary>
	private bool bNewSmallTreasureitem_;

	// Use this for initialization
	void Start ()
	{

	}

	// Update is called once per frame
	void Update ()
	{

	}

	/// <summary>
	/// Plays the animation half a second later if the flag is set, then clears the flag, so a
	/// repeat call plays nothing.
	/// </summary>
	public void CollectCompleteAnimation()
	{
		if (bNewSmallTreasureitem_)
		{
			Invoke("InvokeAnimation", 0.5f);
		}
		bNewSmallTreasureitem_ = false;
	}

	private void InvokeAnimation()
	{
		itemGetAnimation.SetActive(true);
		itemGetAnimation.GetComponent<TweenScale>().enabled = true;
		itemGetAnimation.GetComponent<TweenScale>().Play();
	}

	public void InitItem(int itemIndex, List<int> bigTresureIndexList)
	{
		bigTresureIndexList_ = bigTresureIndexList;

		int index = 0;

		foreach (int bigTreasureIndex in bigTresureIndexList_)
		{
			int smallTreasureCount = 0;
			foreach (int smallTreasureIndex in TreasureMaster.GetTreasureInfo(bigTreasureIndex).smallTreasureId_)
			{
				if (Singleton<UserInfoManager>.Instance.IsHaveTreasure(smallTreasureIndex) == true)
				{
					++smallTreasureCount;
				}
				
				TreasureMaster.TreasurePositionInfo positionInfo = TreasureMaster.GetTreasurePosition(smallTreasureIndex);
				if (positionInfo != null)
				{
					// The label set here is overwritten with the treasure name once
					// InitTreasureList runs at the end of this method.
					locationLabel_.text = StageStateMaster.GetStagePlaceName(positionInfo.getStageList_[0], 1);
				}
			}

			// The owned count is divided by three: 2 owned gives 0.67 and the tab stays dim. 3 or
			// more gives at least 1.0, and the "txt" sprites under both "on" and "off" are renamed
			// with "off" replaced by "on".
			float val = (float)smallTreasureCount / 3.0f;
			Debug.Log(val);
			if (val >= 1.0f)
			{
				//揃ったので色を明るくする
				UISprite sprite = tapList_[index].transform.FindChild("on").transform.FindChild("txt").GetComponent<UISprite>();
				string fileName = sprite.spriteName;
				sprite.spriteName = fileName.Replace("off", "on");
				sprite = tapList_[index].transform.FindChild("off").transform.FindChild("txt").GetComponent<UISprite>();
				fileName = sprite.spriteName;
				sprite.spriteName = fileName.Replace("off", "on");
			}

			++index;
		}

		OnDifficultNormal();

		//必ず最初は左からスタート
		InitTreasureList(bigTresureIndexList_[0]);
	}

	void SetTabOnOff(GameObject tap, bool bOn)
	{
		if (bOn == true)
		{
			tap.transform.Find("on").gameObject.SetActive(true);
			tap.transform.Find("off").gameObject.SetActive(false);
		}
		else
		{
			tap.transform.Find("on").gameObject.SetActive(false);
			tap.transform.Find("off").gameObject.SetActive(true);
		}
	}
	
	public int GetBigTreasureIndex()
	{
		return currentBitTreasureIndex_;
	}
	
	private void InitTreasureList(int bigTresureItemIndex)
	{
		currentBitTreasureIndex_ = bigTresureItemIndex;

		TreasureMaster.TreasureInfo treasureInfo = TreasureMaster.GetTreasureInfo(bigTresureItemIndex);

		int i = 0;
		//1行リーダーとタイトル
		locationLabel_.text = treasureInfo.name_;
		// Wraps the value placeholder in color tags before formatting. A desc of "Attack +{0}"
		// with value 5 becomes "[cdfdcc]Attack + [fcfb03]5[cdfdcc]".
		const string colorCode = "[cdfdcc]";
		const string valueColorCode = " [fcfb03]{0}[cdfdcc]";
		string desc = colorCode + treasureInfo.desc_;
		desc = desc.Replace("{0}", valueColorCode);
		funcLabel_.text = string.Format(desc, treasureInfo.value_);

		//スモールアイテムの初期化
		int collectNum = 0;
		// Slot i takes the i-th small id, so smallTreasureId_ needs at least as many entries as
		// there are slots.
		foreach (SmallTreasureItem item in smallTreasureItemList_)
		{
			if (TreasureMaster.GetTreasureInfo(bigTresureItemIndex) == null)
			{
				continue;
			}
			if (Singleton<NewMarkManager>.Instance.GetNewInfo(NewMarkManager.Kind.TREASURE).IsNewById(string.Empty + treasureInfo.smallTreasureId_[i]))
			{
				bNewSmallTreasureitem_ = true;
			}
			

			if (Singleton<UserInfoManager>.Instance.IsHaveTreasure(treasureInfo.smallTreasureId_[i]) == true)
			{
				++collectNum;
			}
			item.InitItem(treasureInfo.smallTreasureId_[i++]);
		}
		// With three or more collected, the animation shows still (tween off), unless a new piece
		// was found; then it stays hidden until CollectCompleteAnimation plays it.
		if (collectNum >= 3)
		{
			if (bNewSmallTreasureitem_ == false)
			{
				itemGetAnimation.GetComponent<TweenScale>().enabled = false;
				itemGetAnimation.SetActive(true);
			}
			else
			{
				itemGetAnimation.SetActive(false);
			}
		}
		else
		{
			itemGetAnimation.GetComponent<TweenScale>().enabled = false;
			itemGetAnimation.SetActive(false);
		}

	}

	/// <summary>
	/// Each difficulty handler lights only its own tab and loads the matching list position: normal
	/// 0, hard 1, very hard 2.
	/// </summary>
	public void OnDifficultNormal()
	{
		SetTabOnOff(tapList_[0], true);
		SetTabOnOff(tapList_[1], false);
		SetTabOnOff(tapList_[2], false);

		InitTreasureList(bigTresureIndexList_[0]);
	}

	public void OnDifficultHard()
	{
		SetTabOnOff(tapList_[0], false);
		SetTabOnOff(tapList_[1], true);
		SetTabOnOff(tapList_[2], false);

		InitTreasureList(bigTresureIndexList_[1]);
	}

	public void OnDifficultVeryHard()
	{
		SetTabOnOff(tapList_[0], false);
		SetTabOnOff(tapList_[1], false);
		SetTabOnOff(tapList_[2], true);

		InitTreasureList(bigTresureIndexList_[2]);
	}
}
