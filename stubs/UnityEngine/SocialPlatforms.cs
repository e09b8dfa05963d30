// Stands in for the engine's UnityEngine.SocialPlatforms namespace that a using line names; plain stand-in (nothing in it is used).
namespace UnityEngine.SocialPlatforms
{
	// An empty namespace is not visible from another assembly; this internal type keeps it there.
	internal static class NamespaceMarker
	{
	}
}
