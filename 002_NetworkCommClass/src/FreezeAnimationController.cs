/*
 * Drives the freeze skill's timed animation. Start calls the base InitVars and PauseGame, then
 * starts the button-on animation and the ice sound. Once startAnimation is set, Update runs a
 * countdown from 1 to 0 that turns a seconds sprite and later switches the button off. The
 * overrides freeze every enemy unit for timeSkill seconds, blink them, and reposition any
 * slow-down or invincible skill animation on screen.
 */
using UnityEngine;

public class FreezeAnimationController : SkillAnimationController {
	[SerializeField]
	private SpriteRenderer secondsSprite;
	private Animator animator;
	private float scaleTime;
	private float timeAnimationFreeze;
	private float maxAngle;
	private bool playButtonOff;

	// Use this for initialization
	void Start(){
		idTimeLabelSkill = "timeSkill3";
		timeSkill = 9f;
		animator = gameObject.GetComponent<Animator>();
		maxAngle = -360f;
		// With timeSkill 9, the timer loses 1/9 per second, so it reaches 0 after 9 seconds.
		scaleTime = 1f/timeSkill;
		timeAnimationFreeze = 1f;
		playButtonOff = true;
		InitVars();
		PauseGame();
		animator.Play("push_button_on");
		Singleton<SoundManager>.Instance.PlayEffect( SoundManager.EFFECT_INDEX.ICE_EFFECT );
	}
	
	// Update is called once per frame
	void Update(){
		if(!startAnimation){
			return;
		}
		timeAnimationFreeze -= Time.deltaTime*scaleTime;
		GeneralUpdate();
		// Dividing by scaleTime multiplies by 9, so the button-off animation plays once, when
		// under half a second remains (timer below about 0.056).
		if(timeAnimationFreeze/scaleTime < 0.5f && playButtonOff){
			playButtonOff = false;
			animator.Play("push_button_off");
		}
		// Lerp clamps the timer to 0..1. At 1 the hand sits at -360 degrees, at 0.5 at -180, and
		// at 0 back at 0.
		secondsSprite.transform.localRotation = Quaternion.Euler(0f,0f,Mathf.RoundToInt(Mathf.Lerp(maxAngle,0,timeAnimationFreeze)));
	}

	protected override void DoSkillSelected(){
		Singleton<GameManager>.Instance.GetEnemyUnitManager().FreezeAllUnit(timeSkill);
	}

	protected override void BlinkUnitsControl(){
		Singleton<GameManager>.Instance.enemyUnitManager_.BlinkAllUnits(2f, 0.3f);
	}

	protected override void StopBlinkControl(){
		Singleton<GameManager>.Instance.enemyUnitManager_.StopBlinkAllunits();
	}

	protected override void CheckPositionAnimation(){
		GameObject CurrentSlowDown = GameObject.Find("SlowDown_Skill(Clone)");
		GameObject CurrentInvencible = GameObject.Find("Invencible_Skill(Clone)");
		if(CurrentSlowDown != null){
			CurrentSlowDown.GetComponent<SkillAnimationController>().UpdatePositionAnimation();
		}
		if(CurrentInvencible != null){
			CurrentInvencible.GetComponent<SkillAnimationController>().UpdatePositionAnimation();
		}
	}

	private void SelectIdleAnimation(){
		// Random.Range(1,100) on ints yields 1 to 99, so 1..49 picks idle option 0 and 50..99
		// picks option 1.
		int aux = Random.Range(1,100);
		if(aux<50){
			animator.SetFloat("idleOption",0);
		} else {
			animator.SetFloat("idleOption",1);
		}
	}
	
	private void DestroyClocks(){
		Destroy(transform.FindChild("animation").FindChild("backgoundClocks").gameObject);
	}
}
