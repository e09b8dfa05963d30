// The game's missing SceneManager, rewritten from its callers: a replacement.
using UnityEngine;
using System.Collections;

/// <summary>
/// Changes scene by build index. The load starts after delayTime and, with bFade, after the
/// fadeTime of the fade-out as well (nothing is drawn here). It always waits at least one frame, so
/// the caller's frame completes first.
/// </summary>
public class SceneManager : Singleton<SceneManager>
{
	protected override void OnAwake()
	{
		DontDestroyOnLoad( gameObject );
	}

	public void LoadScene( Define.SceneIndex scene, bool bFade = true, float fadeTime = 0.3f, float delayTime = 0.0f )
	{
		StartCoroutine( LoadSceneProc( scene, bFade, fadeTime, delayTime ) );
	}

	public Define.SceneIndex GetCurrentSceneIndex()
	{
		return (Define.SceneIndex)Application.loadedLevel;
	}

	IEnumerator LoadSceneProc( Define.SceneIndex scene, bool bFade, float fadeTime, float delayTime )
	{
		// Counted in unscaled frame time, so a stopped time scale does not hold the load.
		float waitTime = delayTime + ( bFade ? fadeTime : 0.0f );
		yield return null;
		for( float passed = 0.0f; passed < waitTime; passed += Time.unscaledDeltaTime )
		{
			yield return null;
		}

		// GlobalSceneDataManager pushes every loaded level; dropping the target when it is on top
		// (a return to the previous scene) keeps it from being pushed twice.
		Singleton<GlobalSceneDataManager>.Instance.SceneMove( (int)scene );
		Application.LoadLevel( (int)scene );
	}
}
