/*
 * Request that sends the battle token of the stage being continued.
 */
using UnityEngine;

public class APIStageContinueReq : APIRequest
{
	public string battle_token;
}
