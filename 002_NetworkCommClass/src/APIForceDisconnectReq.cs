/*
 * Request with a battle token; use_item_list starts empty, not null.
 */
using UnityEngine;
using System.Collections.Generic;

public class APIForceDisconnectReq : APIRequest
{
	public string battle_token;
	public List<int> use_item_list = new List<int>();
}
