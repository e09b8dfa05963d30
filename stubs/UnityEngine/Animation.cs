// Stands in for UnityEngine.Animation and AnimationClip (plain stand-ins: hold a clip, animate nothing).
namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length { get; internal set; }
	}

	public class Animation : Behaviour
	{
		public AnimationClip clip { get; set; }
	}
}
