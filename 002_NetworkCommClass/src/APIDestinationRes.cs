/*
 * Returns a destination along with a game server and a resource server string.
 */
using UnityEngine;
using System.Collections.Generic;

public class APIDestinationRes : APIResponse
{
	public List<Field> field;

	public class Field
	{
		public string destination;
		public string game_server;
		public string resource_server;
	}
}
