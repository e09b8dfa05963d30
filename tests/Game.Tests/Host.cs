using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Puts the engine stand-in back to a fresh start with the example's scene table.</summary>
static class Host
{
	public static void Fresh()
	{
		EngineHost.Reset();
		SceneTable.Register();
	}
}
