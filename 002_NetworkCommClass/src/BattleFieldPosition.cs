// The game's missing BattleFieldPosition, rewritten from its callers: a replacement.

public class BattleFieldPosition
{
	// MAX is the number of unit positions a team fills in battle.
	public enum PosIndex
	{
		MAX = 5,
	}
}
