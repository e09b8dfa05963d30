/*
 * Base for every request, filled in when the object is constructed. The id and token are read from
 * UserInfoManager at that moment, so a request object keeps the token it was created with.
 */
using UnityEngine;

public abstract class APIRequest
{
	public string terminal_id;
	public string platform;
	public string token;

	public APIRequest()
	{
		terminal_id = Singleton<UserInfoManager>.Instance.DeviceUniqueIdentifier;
		token = Singleton<UserInfoManager>.Instance.AccessToken;
		platform = "android";
	}

}
