// Stands in for UnityEngine.ScriptableObject (plain stand-in: the base of settings assets that Resources fills from JSON).
namespace UnityEngine
{
	public class ScriptableObject : Object
	{
	}
}
