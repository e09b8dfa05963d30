/*
 * Pairs each rarity value with an exp amount, one row per rare.
 */
using UnityEngine;
using System.Collections.Generic;

public class APICompositionRareExpAllRes : APIResponse
{
	public List<Field> field;

	public class Field
	{
		public int rare;
		public int exp;
	}
}
