/*
 * Request that carries a temp_id on top of the base fields.
 */
using UnityEngine;

public class APIDeleteTempIDReq : APIRequest
{
	public string temp_id;
}
