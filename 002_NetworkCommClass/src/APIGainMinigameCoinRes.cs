/*
 * Returns the granted rewards as NetworkCommClass.Reward entries inside each Field.
 */
using UnityEngine;
using System.Collections.Generic;

public class APIGainMinigameCoinRes : APIResponse
{	
	public List<Field> field;

	public class Field
	{
		public List<NetworkCommClass.Reward> reward;
	}
}
