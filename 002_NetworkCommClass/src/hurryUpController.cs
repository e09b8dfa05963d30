/*
 * Runs a crow warning that crosses the screen. InitHurryUp places it, starts a 5 s linear iTween
 * move to the target and plays its cry. When Update sees it reach the middle of the main camera's
 * view, Alert stops the move and shows the text sprite for this appearance. On the third
 * appearance it also shows a red alert anchored to the UI camera. Two seconds later the crow
 * resumes its move to the same target over 2 s and destroys itself and its text when that move
 * completes.
 */
using UnityEngine;

public class hurryUpController : MonoBehaviour 
{
	[SerializeField] UI2DSprite redAlert;
	Animator animator;	
	Camera cameraUI;
	
	Vector3 targetPosition;
	bool bAlert;
	[SerializeField] GameObject alertTextObject;

	int num_appereace_;
	[SerializeField] Sprite[] sprite_appereance;
	[SerializeField] SpriteRenderer textSpriteRender;
	// Use this for initialization
	void Start () 
	{
		cameraUI = GameObject.FindGameObjectWithTag( "cameraUI" ).camera;
		this.animator = this.gameObject.GetComponent<Animator>();
		animator.Play( "karasu_run" );	
	}
	// Update is called once per frame
	void Update()
	{
		Vector3 viewport = Camera.main.WorldToViewportPoint(this.transform.position);
		// FloorToInt(x*10) is 5 for viewport x from 0.5 up to just under 0.6, so the alert fires
		// when the crow enters that band; bAlert keeps it from firing twice.
		if( !bAlert &&  Mathf.FloorToInt( viewport.x * 10.0f ) == 5 )
		{
			Alert();
		}
	}

	void Alert()
	{
		iTween.Stop( this.gameObject );
		// The appearance number counts from 1, so appearance 1 uses sprite_appereance[0]; it must
		// lie between 1 and the array length.
		textSpriteRender.sprite = sprite_appereance[num_appereace_-1];
		animator.Play( "karasu" );
				
		bAlert = true;	
		PlaySound();
		
		if( num_appereace_ == 3 )
		{
			this.redAlert.gameObject.SetActive(true);
			// Parented under the UI camera with unit scale and zero local position, then anchored
			// to that camera with zero offsets so its edges follow the camera's.
			this.redAlert.transform.parent = cameraUI.transform;
			this.redAlert.transform.localScale = Vector3.one;
			this.redAlert.transform.localPosition = Vector3.zero;
			this.redAlert.gameObject.SetActive(true);		
			this.redAlert.SetAnchor(cameraUI.gameObject, 0,0,0,0);
		}
		else
			this.redAlert.gameObject.SetActive(false);
		
		this.Invoke( "InvokeKarasuMove", 2.0f );
	}
	void InvokeKarasuMove()
	{
		alertTextObject.SetActive( false );
		
		// Moves from wherever Alert stopped it to targetPosition in 2 s; the completion callback
		// is found by name on this object.
		iTween.MoveTo( this.gameObject, iTween.Hash(
		                   "position", this.targetPosition,
		                   "time", 2.0f,
		                   "easetype", iTween.EaseType.linear,
		                   "oncomplete", "OnCompleteKarasumove" ) );		
		animator.Play( "karasu_run" );	
	}
	
	void OnCompleteKarasumove()
	{
		Destroy( this.alertTextObject );
		Destroy( this.gameObject );
	}
	
	public void InitHurryUp( Vector3 from, Vector3 to, int num_appereance = 1 )
	{
		this.num_appereace_ = num_appereance;
		this.transform.position = from;
		this.targetPosition = to;
		
		iTween.MoveTo( this.gameObject, iTween.Hash(
		                   "position", to,
		                   "time", 5.0f,
		                   "easetype", iTween.EaseType.linear ) );
		PlaySound();
	}
	
	void PlaySound()
	{
		Singleton<SoundManager>.Instance.PlayEffect(SoundManager.EFFECT_INDEX.KARASU_NAKI, false);
	}
}
