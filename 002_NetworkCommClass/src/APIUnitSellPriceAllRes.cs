/*
 * Sell price table keyed by rare and level.
 */
using UnityEngine;
using System.Collections.Generic;

public class APIUnitSellPriceAllRes : APIResponse
{
	public List<Field> field;

	public class Field
	{
		public int rare;
		public int level;
		public int price;
	}
}
