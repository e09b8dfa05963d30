/*
 * Reward table keyed by rank, each row giving one reward's id, type and count.
 */
using UnityEngine;
using System.Collections.Generic;

public class APIRaidRewardRes : APIResponse
{
	public List<Field> field;

	public class Field
	{
		public int rank;
		public int reward_id;
		public string reward_type;
		public int reward_count;
	}
}
