/*
 * Returns rows that each hold only a total exp value.
 */
using UnityEngine;
using System.Collections.Generic;

public class APIPlayerExpAllRes : APIResponse
{
	public List<Field> field;

	public class Field
	{
		public int total;
	}
}
