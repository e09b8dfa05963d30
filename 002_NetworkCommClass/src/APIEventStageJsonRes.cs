/*
 * Response whose field entries each carry the stage data as a battle_json string.
 */
using System.Collections.Generic;

public class APIEventStageJsonRes : APIResponse
{
	public class Field
	{
		public string battle_json;
	}
    public List<Field> field;
}
