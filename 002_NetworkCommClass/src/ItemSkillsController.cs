using UnityEngine;

/// <summary>
/// Holds a grid reference for the stage item skill list; Start does nothing.
/// </summary>
public class ItemSkillsController : MonoBehaviour
{
    public GameObject grid;

	// Use this for initialization
	void Start()
    {
	}
}
