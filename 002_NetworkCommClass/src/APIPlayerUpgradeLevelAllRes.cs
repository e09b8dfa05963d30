/*
 * Returns rows that pair a type string with a level.
 */
using UnityEngine;
using System.Collections.Generic;

public class APIPlayerUpgradeLevelAllRes : APIResponse
{
	public List<Field> field;

	public class Field
	{
		public string type;
		public int level;
	}
}
