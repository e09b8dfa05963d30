/*
 * Handles the endless battle start button. The first click that passes the RaidHeart check locks
 * further clicks and starts the lobby's request chain. StartAnimation plays both start animators
 * once the battle start succeeds.
 */
using UnityEngine;

public class EndlessBattleStartButton : MonoBehaviour
{
	
	
	public Animator targetAni;
	public Animator targetAni2;	
	private bool bGameStart;
	
	public UIPanel helperScrollPanel;
	public GameObject[] disableObject;
	// Use this for initialization
	void Start () 
	{
		// Both animators stay disabled at speed 0 until StartAnimation runs.
		targetAni.speed = 0;
		targetAni.enabled = false;
		targetAni2.speed = 0;
		targetAni2.enabled = false;
	}
	
	void OnClick()
	{
		if( bGameStart )
			return;
		
		// When the check fails, StartGame only shows its dialog, and bGameStart stays false so the
		// button can be pressed again.
		if (!Singleton<EndlessBattleLobbySceneManager>.Instance.IsStageGameAble())
		{
			Singleton<EndlessBattleLobbySceneManager>.Instance.StartGame();
			return;
		}
		
		bGameStart = true;
		Singleton<EndlessBattleLobbySceneManager>.Instance.StartGame();
	}
	
	public void StartAnimation()
	{
		helperScrollPanel.depth = -1;
		
		targetAni.enabled = true;
		targetAni.speed = 1;
		targetAni.Play( "start_bt_atl_Animation" );
		
		targetAni2.speed = 1;
		targetAni2.enabled = true;
		targetAni2.Play( "Start_BT_Anim" );
		
		foreach (GameObject disableObj in disableObject)
		{
			disableObj.SetActive(false);
		}
	}
	
}
