/*
 * Returns one row of shared game settings as ints. These include minimum levels for raid, infinity
 * and pvp, and friend and unit limits. They also cover clear ticket counts per difficulty, prices,
 * last stage and map area, and gift storage days.
 */
using UnityEngine;
using System.Collections.Generic;

public class APIScCommValuseRes : APIResponse
{
	public List<Field> field;

	public class Field
	{
		public int last_stage;
		public int last_map_area;
		public int min_raid_level;
		public int min_infinity_level;
		public int min_pvp_level;
		public int gift_storage_day;
		public int new_team_price;
		public int stage_continue_seal;
		public int max_request_friend_count;
		public int max_friend_count;
		public int clear_ticket_normal_count;
		public int clear_ticket_hard_count;
		public int clear_ticket_veryhard_count;
		public int max_limit_clear_ticket_count;
		public int max_unit_count;
	}
}
