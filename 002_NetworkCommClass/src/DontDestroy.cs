/*
 * Marks this component's GameObject to survive scene loads once Start runs.
 */
using UnityEngine;

public class DontDestroy : MonoBehaviour 
{
	public DontDestroy()
	{ }

	void Start () 
	{
		DontDestroyOnLoad(this);
	}
}
