/*
 * Raid list dialog. Awake requests raid_all, and the response splits raids into "playing" and the
 * rest. The playing raids are sorted by level ascending, and a RaidListPopupItem is added for each
 * raid, playing ones first, before the list is padded with empty rows. Start raises the scroll
 * view panel's depth above the dialog's own.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RaidListPopupPanel : DialogBase
{
	[SerializeField]
	private GameObject scrollViewPanel_;

	// レイド討伐中アイテム
	public GameObject itemPrefab_;

    // 　レイド討伐中ではない部分のアイテム
	public GameObject emptyPrefab_;

	// ここを基準にアイテムが整列
	public UIGrid grid_;

	// ソート規格
	private static Comparison<APIRaidAllRes.Field> kv ;
	private void Awake()
	{
		// サーバーからのデータ解析..
		RequestRaidBossList();
	}
	
	private void Start()
	{
		// One above the dialog panel's depth, so the scroll view draws over it.
		scrollViewPanel_.GetComponent<UIPanel>().depth = (gameObject.GetComponent<UIPanel>().depth + 1);
	}

	private void RequestRaidBossList()
	{
		APIRaidAllReq request = new APIRaidAllReq();
		NetworkProcesser.SendProcess("raid_all/", request, ResponsRaidBossList , true);

	}
	
	private void ResponsRaidBossList(WWW respons)
	{
		// Minimum number of rows shown: one raid gives two empty rows, and three or more give
		// none.
		int DEFAULT_SHOW_RAID_LIST_COUNT_ = 3;


		APIRaidAllRes response = NetworkProcesser.RecvProcess<APIRaidAllRes>(respons, enableErrorCheck: true, enableRecv: true);
		
		if(response.result == 0)
		{
			List<APIRaidAllRes.Field> fieldList = new List<APIRaidAllRes.Field>();
			List<APIRaidAllRes.Field> rewardList = new List<APIRaidAllRes.Field>();
			
			foreach(APIRaidAllRes.Field f in response.field)
			{
				if(f.status.ToLower () == "playing")
				{
					fieldList.Add(f);
				}
				else
				{
					rewardList.Add(f);
				}

			}
			fieldList.Sort(delegate(APIRaidAllRes.Field a, APIRaidAllRes.Field b) {
				// Ascending level, so a level 3 raid comes before a level 7 one; finished raids
				// keep their server order.
				return a.level - b.level;
			});

			int cnt = 0;
			foreach(APIRaidAllRes.Field f in fieldList)
			{
				// Each row's countdown is measured from this moment, so it starts from the
				// server's remaining time.
				f.timeStamp = System.DateTime.Now;
				GameObject temp = NGUITools.AddChild(grid_.gameObject,itemPrefab_);
				temp.GetComponent<RaidListPopupItem>().InitItem(f);
				
				cnt++;
				 
			}

			foreach(APIRaidAllRes.Field f in rewardList)
			{
				f.timeStamp = System.DateTime.Now;
				GameObject temp = NGUITools.AddChild(grid_.gameObject,itemPrefab_);
				temp.GetComponent<RaidListPopupItem>().InitItem(f);
				
				cnt++;
				
			}
			
			// 足りない分の空白を埋める
			for(int i = cnt; i < DEFAULT_SHOW_RAID_LIST_COUNT_; i++)
			{
				GameObject temp = NGUITools.AddChild(grid_.gameObject,emptyPrefab_);
			}

			grid_.repositionNow = true;
		}
	}

	public override void Close(bool bAnimation)
	{
		// The animation flag is ignored, and the dialog always closes without animation.
		base.Close (false);
	}
}
