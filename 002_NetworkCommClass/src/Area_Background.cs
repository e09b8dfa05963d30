// The game's missing Area_Background, rewritten from its callers: a replacement.

// Which edge of the battle background an extension fills.
public enum Area_Background
{
	TOP,
	BOTTOM,
}
