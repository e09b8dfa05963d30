/*
 * Returns rows holding a stage_id with its difficulty, state and place_name.
 */
using UnityEngine;
using System.Collections.Generic;

public class APIStageStateAllRes : APIResponse
{
	public List<Field> field;

	public class Field
	{
		public int stage_id;
		public int difficulty;
		public int state;
		public string place_name;
	}
}
