/*
 * Returns seal amounts per platform in paid and free pairs, plus coin and coin_free.
 */
using UnityEngine;
using System.Collections.Generic;

public class APIStageContinueRes : APIResponse
{
	public List<Field> field;

	public class Field
	{
		public int ios_seal;
		public int ios_seal_free;
		public int android_seal;
		public int android_seal_free;
		public int coin_free;
		public int coin;
	}
}
