/*
 * Request that sends a version string with the base fields.
 */
using UnityEngine;

public class APIDestinationReq : APIRequest
{
	public string version;
}
