// Stands in for PoolManager (PathologicalGames); replacement: the pools in the scene, found by name.
using System.Collections.Generic;

namespace PathologicalGames
{
	public static class PoolManager
	{
		// Filled by each SpawnPool as it wakes, emptied as it is destroyed.
		public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();
	}
}
