/*
 * Slow-down skill effect built on SkillAnimationController. Start sets a 15-second countdown on
 * the timeSkill2 label, runs InitVars, pauses the game and plays show_slow until StartAnimation is
 * called. During the countdown, enemies are slowed for timeSkill and blink once 5 seconds are
 * left. byebye plays at zero.
 */
using UnityEngine;

public class SlowDownAnimationController : SkillAnimationController
{

	Animator animator;

	// Use this for initialization
	void Start ()
	{
		idTimeLabelSkill = "timeSkill2";
		timeSkill = 15.0f;

		animator = gameObject.GetComponent<Animator>();
		
		InitVars();
		SkillAnimationController.PauseGame();

		animator.Play("show_slow");
		Singleton<SoundManager>.Instance.PlayEffect( SoundManager.EFFECT_INDEX.SLOW_EFFECT , false);


	}
	
	// Update is called once per frame
	void Update ()
	{	
		if (!startAnimation) {
				return;
		}

		GeneralUpdate ();
		if(timeAnimation <= 0.0f) 
		{
			animator.Play("byebye");
		}
	}

	protected override void BlinkUnitsControl()
	{
		Singleton<GameManager>.Instance.enemyUnitManager_.BlinkAllUnits(2.0f, 0.3f);
	}
	
	protected override void StopBlinkControl()
	{
		Singleton<GameManager>.Instance.enemyUnitManager_.StopBlinkAllunits();
	}
	
	protected override void DoSkillSelected()
	{
		Singleton<GameManager>.Instance.GetEnemyUnitManager().SlowAllUnit(timeSkill);
	}

	protected override void CheckPositionAnimation()
	{
		// Moves any invincibility and freeze effects already on screen to the side to make room
		// for this one.
		GameObject invencibleSkill = GameObject.Find("Invencible_Skill(Clone)");
		GameObject freezeSkill = GameObject.Find("Freeze_Skill(Clone)");
		
		if (invencibleSkill != null) {
			invencibleSkill.GetComponent<SkillAnimationController>().UpdatePositionAnimation();
		}

		if (freezeSkill != null) {
			freezeSkill.GetComponent<SkillAnimationController>().UpdatePositionAnimation();
		}
	}
}
