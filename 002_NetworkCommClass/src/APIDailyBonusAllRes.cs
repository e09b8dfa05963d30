/*
 * Daily bonus table as flat fields rather than a list: seven numbered reward types, seven reward
 * ids and seven reward counts, numbered 1 to 7, plus remaining_time. remaining_time is a long,
 * while every other numeric field here is an int.
 */
using UnityEngine;
using System.Collections.Generic;

public class APIDailyBonusAllRes : APIResponse
{
	public List<Field> field;

	public class Field
	{
		public string reward_type_1;
		public string reward_type_2;
		public string reward_type_3;
		public string reward_type_4;
		public string reward_type_5;
		public string reward_type_6;
		public string reward_type_7;

		public int reward_id_1;
		public int reward_id_2;
		public int reward_id_3;
		public int reward_id_4;
		public int reward_id_5;
		public int reward_id_6;
		public int reward_id_7;

		public int reward_count_1;
		public int reward_count_2;
		public int reward_count_3;
		public int reward_count_4;
		public int reward_count_5;
		public int reward_count_6;
		public int reward_count_7;

		public long remaining_time;
	}
}
