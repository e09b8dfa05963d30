// Stands in for UnityEngine.AudioClip (plain stand-in: a named clip with a length, no sound).
namespace UnityEngine
{
	public class AudioClip : Object
	{
	}
}
