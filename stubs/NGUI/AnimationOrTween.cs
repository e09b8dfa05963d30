// NGUI replacement: the AnimationOrTween namespace (play direction of an animation or tween).
namespace AnimationOrTween
{
	public enum Direction
	{
		Reverse = -1,
		Forward = 1,
	}
}
