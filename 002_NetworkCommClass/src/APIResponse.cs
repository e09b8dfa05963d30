/// <summary>
/// All responses share the TelneTix fields that RecvProcess checks, such as result and
/// result_message.
/// </summary>
abstract public class APIResponse : TelneTix
{
}
