/*
 * Response whose field entries each carry one battle_json string for the infinity mode.
 */
using System.Collections.Generic;

public class APIInfinityJsonRes : APIResponse
{
	public class Field
	{
		public string battle_json;
	}
    public List<Field> field;
}
