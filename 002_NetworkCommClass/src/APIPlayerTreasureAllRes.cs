/*
 * Returns rows that pair a small_treasure value with a count.
 */
using UnityEngine;
using System.Collections.Generic;

public class APIPlayerTreasureAllRes : APIResponse
{
	public List<Field> field;

	public class Field
	{
		public int small_treasure;
		public int count;
	}
}
