/*
 * Returns teams with five long slot values and a leader_slot index. The slots use the same type as
 * id in APIPlayerUnitAllRes.Field.
 */
using UnityEngine;
using System.Collections.Generic;

public class APIPlayerTeamAllRes : APIResponse
{
	public List<Field> field;

	public class Field
	{
		public int team_id;
		public long slot1;
		public long slot2;
		public long slot3;
		public long slot4;
		public long slot5;
		public int leader_slot;
	}
}
