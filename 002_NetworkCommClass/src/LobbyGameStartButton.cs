/*
 * On click, asks the shared SceneManager to load the scene chosen in the sceneIndex field.
 */
using UnityEngine;

public class LobbyGameStartButton : MonoBehaviour {
	public LobbyMainPanel parentPanel;
	public Define.SceneIndex sceneIndex;
	private void OnClick()
	{
		Singleton<SceneManager>.Instance.LoadScene(sceneIndex, true);
	}
}
