/*
 * Request that sends a nickname along with the base fields.
 */
using UnityEngine;

public class APIPlayerRegistReq : APIRequest
{
	public string nickname;
}
