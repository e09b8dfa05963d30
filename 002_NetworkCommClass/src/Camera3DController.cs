/*
 * Every frame, copies the main camera's orthographic size and position onto this object's camera.
 */
using UnityEngine;

public class Camera3DController : MonoBehaviour {
	[SerializeField] Camera mainCamera;

	void Update () {
		this.gameObject.camera.orthographicSize = mainCamera.orthographicSize;
		this.gameObject.transform.position =  mainCamera.gameObject.transform.position;
	}
}
