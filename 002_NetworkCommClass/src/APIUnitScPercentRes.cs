/*
 * Returns rows that pair an sc_count with a percent.
 */
using UnityEngine;
using System.Collections.Generic;

public class APIUnitScPercentRes : APIResponse
{
	public List<Field> field;

	public class Field
	{
		public int sc_count;
		public int percent;
	}
}
