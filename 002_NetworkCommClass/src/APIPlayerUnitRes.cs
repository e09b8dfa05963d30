/*
 * Player unit response; each Field holds a long id plus unit_id, exp, level and sc_count integers.
 */
using System.Collections.Generic;

public class APIPlayerUnitRes : APIResponse
{
	public class Field
	{
		public long id;
		public int unit_id;
		public int exp;
		public int level;
		public int sc_count;
	}
	public List<Field> field;
}
