/*
 * Returns rows that pair a stage_id with a difficulty.
 */
using UnityEngine;
using System.Collections.Generic;

public class APIPlayerStageClearInfoRes : APIResponse
{
	public List<Field> field;

	public class Field
	{
		public int stage_id;
		public int difficulty;
	}
}
