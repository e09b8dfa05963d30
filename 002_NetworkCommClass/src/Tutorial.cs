// The game's missing Tutorial, rewritten from its callers: a replacement.

/// <summary>
/// The kinds used by the tutorial scenario; the scenario text gives them as numbers.
/// </summary>
public class Tutorial
{
	public enum ActionType
	{
		SPEECH,
		STAND_BY,
		WAIT_TOUCH,
		REWARD,
		END,
	}

	public enum ArrowDirection
	{
		UP,
		DOWN,
	}
}
