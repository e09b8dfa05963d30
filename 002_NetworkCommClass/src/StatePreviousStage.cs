// The game's missing StatePreviousStage, rewritten from its callers: a replacement.

// How the last stage battle ended, kept in GlobalSceneDataManager for the map.
public enum StatePreviousStage
{
	nothing,
	lost,
	complete,
	completeLastStage,
}
