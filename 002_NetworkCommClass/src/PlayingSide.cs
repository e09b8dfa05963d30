// The game's missing PlayingSide, rewritten from its callers: a replacement.

// The side of the battle field the player's tower stands on.
public enum PlayingSide
{
	LEFT,
	RIGHT,
}
