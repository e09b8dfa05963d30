// The game's missing FloatingElement, rewritten from its callers: a replacement.
using UnityEngine;

/// <summary>
/// Keeps a UI element over a world object: the target's place on the world camera's view is put at
/// the same place on the UI camera's view.
/// </summary>
public class FloatingElement : MonoBehaviour
{
	public Camera worldCamera;
	public Camera guiCamera;
	public GameObject _target;

	void LateUpdate()
	{
		Following();
	}

	public void Following()
	{
		if( _target == null || worldCamera == null || guiCamera == null )
			return;

		Vector3 viewport = worldCamera.WorldToViewportPoint( _target.transform.position );
		Vector3 position = guiCamera.ViewportToWorldPoint( viewport );
		// The element keeps its own depth.
		transform.position = new Vector3( position.x, position.y, transform.position.z );
	}
}
