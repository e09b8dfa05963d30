/*
 * Loads the configured scene on click; bClicked makes later clicks do nothing, so the load is
 * requested only once.
 */
using UnityEngine;

public class SceneMoveButton : MonoBehaviour {
	
	public Define.SceneIndex index;
	bool bClicked;
	public float delayTime;

	void OnClick()
	{
		if (bClicked) return;
		Singleton<SceneManager>.Instance.LoadScene (index, true, 0.3f, delayTime);
		bClicked = true;
	}
}
