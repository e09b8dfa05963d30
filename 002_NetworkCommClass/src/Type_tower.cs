// The game's missing Type_tower, rewritten from its callers: a replacement.

public enum Type_tower
{
	PLAYER_TOWER,
	ENEMY_TOWER,
}
