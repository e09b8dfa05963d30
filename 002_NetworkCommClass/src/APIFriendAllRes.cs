/*
 * Returns one row per friend, with ids, level, nick, stage and two remaining-time counters.
 */
using UnityEngine;
using System.Collections.Generic;

public class APIFriendAllRes : APIResponse
{
	public List<Field> field;

	public class Field
	{
		public string player_id;
		public string fb_id;
		public int player_type;
		public int level;
		public string nick;
		public int stage_id;
		public int profile_unit_id;
		public int help_remaining_time;
		public int pvp_remaining_time;
	}
}
