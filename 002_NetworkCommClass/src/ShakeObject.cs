/*
 * Stops any iTween running on this object each time it is enabled.
 */
using UnityEngine;

public class ShakeObject : MonoBehaviour {
	void OnEnable()
	{
		iTween.Stop( this.gameObject);
	}
}
