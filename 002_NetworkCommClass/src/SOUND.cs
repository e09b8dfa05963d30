// The game's missing SOUND, rewritten from its callers: a replacement.

/// <summary>
/// Effect numbers for SoundManager.PlayEffectLoop / StopEffectLoop.
/// </summary>
public static class SOUND
{
	// The loop that plays while a leader skill's buff or debuff lasts.
	public const int EFFECT_LEADERSKILL = (int)SoundManager.EFFECT_INDEX.BUFF_LOOP;
}
