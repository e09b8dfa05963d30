/*
 * Button handler that passes the pause request to the GameManager singleton.
 */
using UnityEngine;

public class BattlePauseButton : MonoBehaviour
{
    GameObject dlgOb_;

	// Use this for initialization
	void Start () 
    {
	
	}
	
    public void Pause()
    {
        Singleton<GameManager>.Instance.Pause();
    }
}
