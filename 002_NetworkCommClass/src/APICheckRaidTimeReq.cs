/*
 * Request data for the raid time check, holding only a battle_token string.
 */
using NetworkCommClass;

public class APICheckRaidTimeReq : APIRequest
{
	public string battle_token;
}
