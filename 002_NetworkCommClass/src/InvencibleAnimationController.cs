/*
 * Invincibility skill effect built on SkillAnimationController. Start sets the label id and a
 * 10-second duration, runs InitVars and plays the start sound. Without showAnimation, it hides the
 * animation, disables the skill5 button and starts the effect at once. With showAnimation, it
 * pauses the game and plays show_invencible until StartAnimation is called. After the start, each
 * frame counts down through GeneralUpdate. At zero it disables or reactivates skill5 depending on
 * bUse_, or plays byebye.
 */
using UnityEngine;

public class InvencibleAnimationController : SkillAnimationController
{

	Animator animator;
	GameObject skill5;


	// Use this for initialization
	void Start ()
	{
		idTimeLabelSkill = "timeSkill5";
		// Must be set before InitVars, which copies it into the countdown and the red-label
		// threshold.
		timeSkill = 10.0f;	

		animator = gameObject.GetComponent<Animator>();

		InitVars();

		Singleton<SoundManager>.Instance.PlayEffect( SoundManager.EFFECT_INDEX.MUTEKI_START_EFFECT , false);
 
		if (!showAnimation) {
			// GameObject.Find returns null when nothing matches, so the result is checked
			// before use.
			skill5 = GameObject.Find ("skill5");

			if (skill5 != null) {
				DeactivateButtonItemSkill();
			}
			transform.FindChild ("animation").gameObject.SetActive (false);
			secondsLabelButton.color = new Color (secondsLabelButton.color.r, secondsLabelButton.color.g, secondsLabelButton.color.b, 1.0f);
			startAnimation = true;
			ResumeGame ();
			DoSkillSelected ();
		} else {
			SkillAnimationController.PauseGame ();

			transform.FindChild ("animation").gameObject.SetActive (true);
			animator.Play ("show_invencible");
		}
	}

	// Update is called once per frame
	void Update ()
	{	
		if (!startAnimation) {
			return;
		}

		GeneralUpdate ();
		if (timeAnimation <= 0.0f) 
		{
			if (!showAnimation && skill5 != null) {
				if (skill5.GetComponent<SkillItemButton> ().bUse_) {
					DeactivateButtonItemSkill();
				} else {
					skill5.GetComponent<SkillItemButton> ().ActivateButton();
				}
			} else if (showAnimation) {
				animator.Play("byebye");
			}
		}
	}
	
	private void DeactivateButtonItemSkill()
	{
		skill5.GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled, true);
		skill5.gameObject.GetComponent<UIButton> ().isEnabled = false;
		skill5.GetComponent<BoxCollider2D>().enabled = false;
		skill5.transform.FindChild("buy").gameObject.SetActive(false);
		skill5.transform.FindChild("ready").gameObject.SetActive(false);
	}
	
	protected override void BlinkUnitsControl()
	{
		Singleton<GameManager>.Instance.GetPlayerUnitManager().BlinkAllUnits(2.0f, 0.3f);
	}
	
	protected override void StopBlinkControl()
	{
		Singleton<GameManager>.Instance.GetPlayerUnitManager().StopBlinkAllunits();
		// Stops loop sound 30, which DoSkillSelected started, when the countdown ends.
		Singleton<SoundManager>.Instance.StopEffectLoop(30);
	}
	
	protected override void DoSkillSelected()
	{
		// Uses a fixed 10 seconds, the same as the timeSkill set in Start.
		Singleton<GameManager>.Instance.GetPlayerUnitManager().InvincibleAllUnit(10.0f);
		Singleton<SoundManager>.Instance.PlayEffectLoop(30);
	}
	
	protected override void CheckPositionAnimation()
	{
		// Moves any slow-down and freeze effects already on screen to the side to make room for
		// this one.
		GameObject slowSkill = GameObject.Find("SlowDown_Skill(Clone)");
		GameObject freezeSkill = GameObject.Find("Freeze_Skill(Clone)");
		
		if (slowSkill != null) {
			slowSkill.GetComponent<SkillAnimationController>().UpdatePositionAnimation();
		}
		
		if (freezeSkill != null) {
			freezeSkill.GetComponent<SkillAnimationController>().UpdatePositionAnimation();
		}
	}
}
