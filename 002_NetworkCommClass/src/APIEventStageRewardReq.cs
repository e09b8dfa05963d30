/*
 * Request data for an event step reward, keyed by event_id and step_id.
 */
using NetworkCommClass;

public class APIEventStageRewardReq : APIRequest
{
	public int event_id;
	public int step_id;
}
