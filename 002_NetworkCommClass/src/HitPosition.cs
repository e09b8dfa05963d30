// The game's missing HitPosition, rewritten from its callers: a replacement.

// Where a missile or effect lands on the unit it hits.
public enum HitPosition
{
	BODY_DOWN,
	BODY_CENTER,
	ATTACK_POSITION,
}
