/*
 * Plays the opening movie full screen, then loads the title scene.
 */
using UnityEngine;

public class OpenningSceneMain : MonoBehaviour {
	void Start () {
		Handheld.PlayFullScreenMovie( "op.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit );
		Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.TITLE_SCENE, false, 0.3f, 0.0f);
	}
}
