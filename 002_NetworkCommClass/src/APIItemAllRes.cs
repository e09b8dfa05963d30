/*
 * Item table rows, each with an id, name, description and coin price.
 */
using UnityEngine;
using System.Collections.Generic;

public class APIItemAllRes : APIResponse
{
	public List<Field> field;

	public class Field
	{
		public int item_id;
		public string name;
		public string description;
		public int coin_price;
	}
}
