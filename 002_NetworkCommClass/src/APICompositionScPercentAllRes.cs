/*
 * Rows keyed by sc_count, each with an ability percent and a composition percent.
 */
using UnityEngine;
using System.Collections.Generic;

public class APICompositionScPercentAllRes : APIResponse
{
	public List<Field> field;

	public class Field
	{
		public int sc_count;
		public int ability_percent;
		public int composition_percent;
	}
}
