/// <summary>
/// Request with no fields of its own; the base constructor fills terminal_id, token and platform.
/// </summary>
public class APIPlayerLoginReq : APIRequest
{
}
