/*
 * Title start button: plays the start sound, disables its collider so repeated clicks do nothing,
 * then loads the entry scene after 0.5 s.
 */
using UnityEngine;

public class TitleNextSceneMoveButton : MonoBehaviour {

	void Start () {
	
	}
	void OnClick()
    {
        Singleton<SoundManager>.Instance.PlayEffect(SoundManager.EFFECT_INDEX.GAME_START, false);
        collider.enabled = false;
        this.Invoke("InvokeSceneMove", 0.5f);
	}
    private void InvokeSceneMove()
    {
        Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.ENTRY_SCENE,true,0.3f,0f);
    }
}
