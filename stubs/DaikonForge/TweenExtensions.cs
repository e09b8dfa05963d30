// Stands in for the DaikonForge.Tween extension methods on engine components; replacement: tweens bound to the property.
// Global namespace: two callers use them without `using DaikonForge.Tween`.
using DaikonForge.Tween;
using UnityEngine;

public static class TweenExtensions
{
	public static Tween<Vector3> TweenPosition(this Transform transform)
	{
		return new Tween<Vector3>(transform, () => transform.position, v => transform.position = v);
	}

	public static Tween<Vector3> TweenRotation(this Transform transform)
	{
		return new Tween<Vector3>(transform, () => transform.eulerAngles, v => transform.eulerAngles = v);
	}

	public static Tween<Vector3> TweenScale(this Transform transform)
	{
		return new Tween<Vector3>(transform, () => transform.localScale, v => transform.localScale = v);
	}

	public static Tween<float> TweenAlpha(this SpriteRenderer renderer)
	{
		return new Tween<float>(renderer, () => renderer.color.a, a => {
			Color c = renderer.color;
			renderer.color = new Color(c.r, c.g, c.b, a);
		});
	}
}
