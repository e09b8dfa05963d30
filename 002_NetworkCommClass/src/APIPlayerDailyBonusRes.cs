/*
 * Returns seven flat int fields, reward_1 to reward_7, per row instead of a list.
 */
using UnityEngine;
using System.Collections.Generic;

public class APIPlayerDailyBonusRes : APIResponse
{
	public List<Field> field;
	public class Field
	{
		public int reward_1;
		public int reward_2;
		public int reward_3;
		public int reward_4;
		public int reward_5;
		public int reward_6;
		public int reward_7;
	}
}
