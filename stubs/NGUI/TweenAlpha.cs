// NGUI replacement: TweenAlpha, fades the alpha of the widget or panel (or SpriteRenderer) on its object (replacement).
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	public float value
	{
		get
		{
			UIRect rect = GetComponent<UIRect>();
			if (rect != null) return rect.alpha;
			SpriteRenderer sr = GetComponent<SpriteRenderer>();
			if (sr != null) return sr.color.a;
			rect = GetComponentInChildren<UIRect>();
			return rect != null ? rect.alpha : 1f;
		}
		set
		{
			UIRect rect = GetComponent<UIRect>();
			SpriteRenderer sr = rect == null ? GetComponent<SpriteRenderer>() : null;
			if (sr != null)
			{
				Color c = sr.color;
				c.a = value;
				sr.color = c;
				return;
			}
			if (rect == null) rect = GetComponentInChildren<UIRect>();
			if (rect != null) rect.alpha = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Mathf.Lerp(from, to, factor);
	}
}
