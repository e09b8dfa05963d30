/*
 * Leader skill rows with an id, type, name and desc. The min, max, cool_time and active_time
 * values arrive as doubles.
 */
using UnityEngine;
using System.Collections.Generic;

public class APIUnitLeaderSkillAllRes : APIResponse
{
	public List<Field> field;

	public class Field
	{
		public int id;
		public int type;
		public double min;
		public double max;
		public double cool_time;
		public double active_time;
		public string desc;
		public string name;	//これは道化師のほうで使われると思うので、消さないでくったもれ
	}
}
