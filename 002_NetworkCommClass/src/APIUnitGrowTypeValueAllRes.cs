/*
 * Returns rows that pair an int grow_type with a double grow_value.
 */
using UnityEngine;
using System.Collections.Generic;

public class APIUnitGrowTypeValueAllRes : APIResponse
{
	public List<Field> field;

	public class Field
	{
		public int grow_type;
		public double grow_value;
	}
}
