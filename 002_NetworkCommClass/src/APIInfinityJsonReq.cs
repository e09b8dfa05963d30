/// <summary>
/// Requests the battle JSON for one infinity stage, selected by infinity_id.
/// </summary>
public class APIInfinityJsonReq : APIRequest
{
	public int infinity_id;
}
