/*
 * Holds a friend's id, picture and team as PlayerUnitData, built either from server unit fields or
 * as a default five-unit team. It picks from the team either a battle-sized subset or a main unit
 * of top rarity.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendTeamData
{
	List<PlayerUnitData> teamUnitDataList;
	string friendId_ = string.Empty;
	Texture texture_;

	public FriendTeamData( string friendId, List<APICurrentTeamUnitRes.Field> fieldlist,Texture friendTexture)
	{
		friendId_ = friendId;
		texture_ = friendTexture;
		teamUnitDataList = new List<PlayerUnitData>();

		foreach(var field in fieldlist)
		{
			// Every unit is created with id 0 and the default contents type, using the server's
			// unit id, level and sc_count.
			teamUnitDataList.Add( new PlayerUnitData( 0, field.unit_id, (int)TypeUnit.ContentsInType.DEFAULT, field.level ,field.sc_count) );
		}
	}

	public FriendTeamData()
	{
		teamUnitDataList = new List<PlayerUnitData>();
		// The default team is units 1 to 5 with matching ids, all at level 0.
		teamUnitDataList.Add( new PlayerUnitData( 1, 1, (int)TypeUnit.ContentsInType.DEFAULT, 0 ,0) );
		teamUnitDataList.Add( new PlayerUnitData( 2, 2, (int)TypeUnit.ContentsInType.DEFAULT, 0 ,0) );
		teamUnitDataList.Add( new PlayerUnitData( 3, 3, (int)TypeUnit.ContentsInType.DEFAULT, 0 ,0) );
		teamUnitDataList.Add( new PlayerUnitData( 4, 4, (int)TypeUnit.ContentsInType.DEFAULT, 0 ,0) );
		teamUnitDataList.Add( new PlayerUnitData( 5, 5, (int)TypeUnit.ContentsInType.DEFAULT, 0 ,0) );
	}

	public string GetFriendId(){
		return friendId_ ;
	}

	public Texture GetProfileTexture(){
		return texture_;
	}

	public List<PlayerUnitData> GetTeamUnitList(){
		return teamUnitDataList;
	}

	public List<PlayerUnitData> GetRandomUnitList()
	{
		// A team no larger than PosIndex.MAX is returned as the same list object, not a copy.
		if(teamUnitDataList.Count <= (int)BattleFieldPosition.PosIndex.MAX)
		{
			return teamUnitDataList;
		}

		List<PlayerUnitData> resList = new List<PlayerUnitData>();
		List<int> createIndexList = new List<int>();

		// Draws random indices until MAX distinct ones are found; repeats are discarded, and the
		// result keeps the draw order.
		while(createIndexList.Count < (int)BattleFieldPosition.PosIndex.MAX){
			int index = UnityEngine.Random.Range(0 , teamUnitDataList.Count);
			if( !createIndexList.Contains(index) )
			{
				createIndexList.Add(index);
			}
		}

		foreach(var index in createIndexList)
		{
			resList.Add(teamUnitDataList[index]);
		}

		return resList;
	}

	public PlayerUnitData GetMainUnit()
	{
		List<PlayerUnitData> selectList = new List<PlayerUnitData>();

		int maxlarity = 0;

		foreach (var temp in this.teamUnitDataList)
		{	

			if( temp == null ){
				continue;
			}
			
			// With rares 3, 5 and 5, maxlarity becomes 5, and the final line picks one of the two
			// rare-5 units at random.
			if( maxlarity < temp.GetUnitInfo().rare )
				maxlarity = temp.GetUnitInfo().rare;
		}
		foreach (var temp in this.teamUnitDataList){	
			if( maxlarity == temp.GetUnitInfo().rare ) 
			{
				selectList.Add(temp);
			}
		}
		return selectList[UnityEngine.Random.Range(0, selectList.Count)];

	}
}
