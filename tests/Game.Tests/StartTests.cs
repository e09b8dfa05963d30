/*
 * Checks that a fresh start's first scene reaches the title scene within 100 frames.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void FirstSceneLoadsTheTitle()
	{
		Host.Fresh();
		EngineHost.LoadFirstScene();
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevel == (int)Define.SceneIndex.TITLE_SCENE, 100));
		Assert.Equal("TITLE_SCENE", Application.loadedLevelName);
	}
}
