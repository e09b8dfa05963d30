// The game's missing ILeaderChanger, rewritten from its implementers: a replacement.

/// <summary>
/// A team slot that is told when its team's leader changes.
/// </summary>
public interface ILeaderChanger
{
	void OnChangeLeader();
}
