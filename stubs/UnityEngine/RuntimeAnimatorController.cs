// Stands in for UnityEngine.RuntimeAnimatorController (plain stand-in: an asset that drives nothing).
namespace UnityEngine
{
	public class RuntimeAnimatorController : Object
	{
	}
}
