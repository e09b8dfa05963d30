/*
 * Returns the player's item holdings as pairs of item_id and count.
 */
using UnityEngine;
using System.Collections.Generic;


public class APIPlayerItemAllRes : APIResponse
{
	public List<Field> field;

	public class Field
	{
		public int item_id;
		public int count;
	}
}
