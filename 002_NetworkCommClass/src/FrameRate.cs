/*
 * Requests 60 frames per second when its object awakes.
 */
using UnityEngine;

public class FrameRate : MonoBehaviour 
{
	void Awake () 
	{
		Application.targetFrameRate = 60;	
	}
	
}
