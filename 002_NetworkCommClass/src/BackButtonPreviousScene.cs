/*
 * On click, loads the scene that GlobalSceneDataManager reports as the previous one, cast to a
 * scene index.
 */
using UnityEngine;

public class BackButtonPreviousScene : MonoBehaviour
{
	private void OnClick()
	{
		Singleton<SceneManager>.Instance.LoadScene((Define.SceneIndex)Singleton<GlobalSceneDataManager>.Instance.GetPreviousSceneLevel(), true, 0.3f, 0f);
	}
}
