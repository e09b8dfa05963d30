/*
 * Copies the panel's press state into cameraController.stopForceMovement_, which stage buttons
 * check before acting on taps.
 */
using UnityEngine;

public class TouchPanelController : MonoBehaviour {
	public CameraController cameraController;

	void OnPress(bool isDown){
		//カメラ背景の移動
		cameraController.stopForceMovement_ = isDown;

	}
}
