/*
 * Returns rows that each hold a single coin amount.
 */
using UnityEngine;
using System.Collections.Generic;

public class APIRemainMinigameCoinRes : APIResponse
{

	public List<Field> field;

	public class Field
	{
		public int coin;
		
	}
}
