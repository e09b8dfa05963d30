/*
 * Builds and rebuilds one team row. Each occupied slot of a PlayerTeamData becomes an instance of
 * lobbyUnitItemPrefab under uiGrid, and it is flagged as leader when its slot index equals the
 * team's leader slot. UpdateTeam writes a new slot list and leader into the stored team data
 * before rebuilding. The query methods read their results from the grid's child items, not from
 * the team data. InitPlayerTeam must run first, since it sets the team data that UpdateTeam and
 * GetTeamData use.
 */
using UnityEngine;
using System.Collections.Generic;

public class LobbyPlayerTeamItem : MonoBehaviour
{
	/// <summary>
	/// ユニットを並べるグリッド
	/// </summary>
	public UIGrid uiGrid;

	public GameObject lobbyUnitItemPrefab;

	/// <summary>
	/// チームのインデックス
	/// </summary>
	public int teamIndex;
	
	private PlayerTeamData teamData;
	
	// Use this for initialization
	public void InitPlayerTeam( int teamindex, PlayerTeamData data, bool bCreateEmptySlot = false )
	{
		teamData = data;
		teamIndex = teamindex;
		
		int count = 0;
		// count advances even for skipped empty slots, so it stays equal to the slot index for the
		// leader check. For example, slots A, empty, B with leader slot 2 and no empty items
		// produce two items, and B is the leader.
		foreach (PlayerUnitData unit in teamData.GetMyTeamList())
		{
			if( unit == null && !bCreateEmptySlot )
			{
				count++;
				continue;
			}
			
			var obj = Instantiate( lobbyUnitItemPrefab ) as GameObject;
			
			var pTeamData = teamData.GetLeaderSlot( true );
			obj.GetComponent<LobbyPlayerUnitItem>().InitPlayerUnit( this, unit, (count == teamData.GetLeaderSlot(true)) ? true : false );
			
			// Assigning parent keeps the world transform, so local position and scale are reset to
			// place the item in the grid.
			obj.transform.parent = uiGrid.transform;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localScale = Vector3.one;
			
			count++;
		}
		
		uiGrid.repositionNow = true;
	}
	
	public void UpdateTeam( List< PlayerUnitData > unitlist, int leaderslotindex )
	{
		// 一度ユニットアイテムを破棄
		for (int i = 0; i < uiGrid.transform.childCount; i++)
		{
			// Destroy takes effect at the end of the frame, so childCount stays fixed during this
			// loop and every old item is reached.
			Destroy(uiGrid.transform.GetChild(i).gameObject);
		}
		
		teamData.SetLeaderSlot( leaderslotindex );
		
		// Writes every slot back to the team data: an empty slot is cleared, and an occupied one
		// stores its unit's UniqueID.
		for( int count = 0; count < unitlist.Count; count++ )
		{
			if( unitlist[ count ] == null )
			{
				teamData.SetTeamUnitEmplty( count );
				continue;
			}
			
			teamData.SetTeamUnit( count, unitlist[ count ].UniqueID );
		}
		
		int index = 0;
		// Unlike InitPlayerTeam with empty slots enabled, empty slots never get an item here,
		// while index still advances so the leader match follows slot positions.
		foreach (PlayerUnitData unit in unitlist)
		{
			if( unit == null )
			{
				index++;
				continue;
			}
			
			var obj = Instantiate( lobbyUnitItemPrefab ) as GameObject;
			
			var pTeamData = teamData.GetLeaderSlot( true );
			obj.GetComponent<LobbyPlayerUnitItem>().InitPlayerUnit( this, unit, (index == teamData.GetLeaderSlot(true)) ? true : false );
			
			obj.transform.parent = uiGrid.transform;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localScale = Vector3.one;
			
			index++;
		}
		
		uiGrid.repositionNow = true;
	}
	
	public List<long> GetTeamUnitListByUniqueID()
	{
		// One entry per grid item, using 0 for an item that holds no unit.
		List<long> teamUnitList = new List<long>();
		for (var count = 0; count < uiGrid.transform.childCount; count++ )
		{
			var unit = uiGrid.GetChild( count ).GetComponent<LobbyPlayerUnitItem>().GetUnitData();
			if( unit != null )
			{
				teamUnitList.Add( unit.UniqueID );
			}
			else
			{
				teamUnitList.Add( 0 );
			}
		}
		return teamUnitList;
	}
	
	public bool IsTeamChanged()
	{
		// True as soon as any item reports a unit different from the one recorded when it was set
		// up.
		for (var count = 0; count < uiGrid.transform.childCount; count++ )
		{
			if( uiGrid.GetChild( count ).GetComponent<LobbyPlayerUnitItem>().IsChanged() )
			{
				return true;
			}
		}
		return false;
	}
	
	// チーム情報を返す
	public PlayerTeamData GetTeamData()
	{
		return  teamData;
	}
	
	// リーダーアイコンを非表示にする。
	public void ResetLeaderItem()
	{
		for (var count = 0; count < uiGrid.transform.childCount; count++ )
		{
			uiGrid.GetChild( count ).GetComponent<LobbyPlayerUnitItem>().SetLeaderMask(false);
		}
	}

	/// <summary>
	/// 現在編成されているユニットのリスト
	/// </summary>
	/// <returns></returns>
	public List< PlayerUnitData > GetCurrentUnitList()
	{
		// Contains null for any item created for an empty slot.
		var list = new List< PlayerUnitData >();
		for (var count = 0; count < uiGrid.transform.childCount; count++ )
		{
			list.Add( uiGrid.transform.GetChild( count ).GetComponent<LobbyPlayerUnitItem>().GetUnitData() );
		}
		return list;
	}

	// Update is called once per frame
	void Update () 
	{
		
	}
}
