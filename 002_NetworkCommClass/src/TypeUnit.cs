// The game's missing TypeUnit, rewritten from its callers: a replacement.

public class TypeUnit
{
	// Passed as the exp of a unit that is not the player's own.
	public enum ContentsInType
	{
		DEFAULT,
	}
}
