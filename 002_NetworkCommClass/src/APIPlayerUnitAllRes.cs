/*
 * Returns the player's units, each with a long id, unit_id, exp, level and sc_count.
 */
using UnityEngine;
using System.Collections.Generic;

public class APIPlayerUnitAllRes : APIResponse
{
	public List<Field> field;
	
	public class Field
	{
		public long id;
		public int unit_id;
		public int exp;
		public int level;
		public int sc_count;
	}
}
