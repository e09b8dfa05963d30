/*
 * Fetches two infinity-mode score rankings in sequence and fills an NGUI grid with one
 * RankingPlayerItem per entry. Start clears both lists and requests friend scores (score_type 1).
 * Only a successful friend response sorts them and requests global scores (score_type 2). Only a
 * successful global response builds the view, and it builds it from the friend list. Both Init
 * methods share one grid, so each clears the existing rows first, then asks the grid to reposition
 * and resets the scroll view shortly after.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using JsonFx.Json;
using Torlanor;

public class EndlessBattleLobbyMain : MonoBehaviour {



	public GameObject rankItemPrefab_;
	public UIGrid uiGrid_;

	List<RankingPlayerInfo> friendScoreInfoList = new List< RankingPlayerInfo >();
	List<RankingPlayerInfo> globalScoreInfoList = new List< RankingPlayerInfo >();
	// Use this for initialization
	void Start () {
		RequestInfinityScoreAll();
	}
	
	void RequestInfinityScoreAll()
	{
		globalScoreInfoList.Clear();
		friendScoreInfoList.Clear();
		
		APIInfinityScoreAllReq dataReq = new APIInfinityScoreAllReq();
		dataReq.score_type = 1;//friend
		NetworkProcesser.SendProcess("infinity_score_all/", dataReq,  ResponsInfinityFriendScoreAll, true);
	}
	
	void ResponsInfinityFriendScoreAll(WWW respons)
	{
		APIInfinityScoreAllRes dataRes = NetworkProcesser.RecvProcess<APIInfinityScoreAllRes>(respons, null, true, true);
		// A nonzero result ends the chain here: no global request is sent and no rows are built.
		if (dataRes.result == 0)
		{
			friendScoreInfoList = dataRes.field;
			// Sorts descending by score, so scores 40, 90, 70 become 90, 70, 40 and rank 1 goes to
			// 90.
			friendScoreInfoList.Sort( ( RankingPlayerInfo a, RankingPlayerInfo b ) => { 
				return b.score - a.score ;
			});


			APIInfinityScoreAllReq dataReq = new APIInfinityScoreAllReq();
			dataReq.score_type = 2;//global
			NetworkProcesser.SendProcess("infinity_score_all/", dataReq,  ResponsInfinityGlobalScoreAll, true);
		}
	}

	void ResponsInfinityGlobalScoreAll(WWW respons)
	{
		APIInfinityScoreAllRes dataRes = NetworkProcesser.RecvProcess<APIInfinityScoreAllRes>(respons, null, true, true);
		
		if (dataRes.result == 0)
		{
			globalScoreInfoList = dataRes.field;
			InitFriendScrollView();
		}
	}



	void ClearItem()
	{
		for( int i = 0; i <uiGrid_.transform.childCount; i++ )
			Destroy( uiGrid_.GetChild(i).gameObject );
	}

	public void InitFriendScrollView()
	{
		ClearItem();
		// Ranks are list positions starting at 1, so equal scores still get distinct ranks.
		int rankingNum = 1;
		foreach( RankingPlayerInfo info in friendScoreInfoList )
		{
			GameObject addObj =	NGUITools.AddChild( uiGrid_.gameObject, rankItemPrefab_ );
			RankingPlayerItem rankingItem = addObj.GetComponent< RankingPlayerItem >();

			rankingItem.InitRankItem( rankingNum++, info );
		}

		uiGrid_.repositionNow = true;

		// The scroll view reset runs 0.05 s later rather than immediately, after repositionNow has
		// been set on the grid.
		Invoke( "InvokeResetPosition", 0.05f );
	}

	public void InitGlobalScrollView()
	{
		ClearItem();
		int rankingNum = 1;
		foreach( RankingPlayerInfo info in globalScoreInfoList )
		{
			GameObject addObj =	NGUITools.AddChild( uiGrid_.gameObject, rankItemPrefab_ );
			RankingPlayerItem rankingItem = addObj.GetComponent< RankingPlayerItem >();
			
			rankingItem.InitRankItem( rankingNum++, info );
		}
		
		uiGrid_.repositionNow = true;
		
		Invoke( "InvokeResetPosition", 0.05f );
	}

	void InvokeResetPosition()
	{
		// Expects the grid's parent to carry the UIScrollView.
		uiGrid_.transform.parent.GetComponent< UIScrollView >().ResetPosition();
	}


}
