using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Where treasures can be found, as a stage and difficulty for each treasure.
/// </summary>
public class APITeasureFindPositionRes : APIResponse
{
	public List<Field> field;

	public class Field
	{
		public int difficulty;		//(int) 0 => normal, 1 => hard, 2 => very_hard
		public int stage_id;				//int (stage_id only, title number, if 1 1-1
		public int treasure_id;			//(int) treasure ID
	}
}
