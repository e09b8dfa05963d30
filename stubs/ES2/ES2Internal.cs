// Stands in for the ES2Internal namespace of Easy Save 2 that a using line names; plain stand-in (nothing in it is used).
namespace ES2Internal
{
	// An empty namespace is not visible from another assembly; this internal type keeps it there.
	internal static class NamespaceMarker
	{
	}
}
