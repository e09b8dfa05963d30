/*
 * Returns a list of UnitInfo directly as field, with no nested Field class.
 */
using UnityEngine;
using System.Collections.Generic;

public class APIUnitAllRes : APIResponse
{
	public List<UnitInfo> field;
}
