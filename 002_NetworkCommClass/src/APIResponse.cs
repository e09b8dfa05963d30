/// <summary>
/// All responses share the CommResponse fields that RecvProcess checks, such as result and
/// result_message.
/// </summary>
abstract public class APIResponse : CommResponse
{
	// The GCM responses compare result with these as ints.
	public static class RESULT_CODE
	{
		public const int SUCCESS = (int)ResponseCode.SUCCESS;
	}
}
