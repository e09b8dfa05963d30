/*
 * Returns rows holding a message and one reward's type, id and count.
 */
using UnityEngine;
using System.Collections.Generic;

public class APIParticularLoginRewardRes : APIResponse
{
	public List<Field> field;

	public class Field
	{
		public int reward_count;
		public string message;
		public string reward_type;
		public int reward_id;
	}
}
