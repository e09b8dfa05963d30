// The game's missing IBattleLobbySelectHelperTeam, rewritten from its implementers: a replacement.
using UnityEngine;

/// <summary>
/// A battle lobby that the helper and friend lists report the chosen helper to.
/// </summary>
public interface IBattleLobbySelectHelperTeam
{
	void SetHelperPlayerId( string playerId, Texture texture );
	void SetEmptyHelper();
	int GetSelectHelpItemPrice();
}
