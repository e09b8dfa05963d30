/// <summary>
/// Requests stage data as JSON for one event step, identified by event_id and step_id.
/// </summary>
public class APIEventStageJsonReq : APIRequest
{
	public int event_id;
	public int step_id;
}
