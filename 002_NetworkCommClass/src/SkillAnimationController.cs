/*
 * Base class for skill effects with a countdown label. A subclass sets idTimeLabelSkill and
 * timeSkill, then calls InitVars. InitVars centres the effect on the camera, finds the label and
 * counts the effect in num_animations. StartAnimation resumes the game, applies the skill, and
 * shrinks the effect while moving it up. The subclass calls GeneralUpdate each frame; it counts
 * down, turns the label red and starts blinking in the last third, and stops the blinking at zero.
 * PauseGame and ResumeGame add and remove the pause panel and the zero "cinematic" time scale.
 */
using UnityEngine;
using System.Collections;

public class SkillAnimationController : MonoBehaviour
{
	public bool startAnimation;
	public bool showAnimation=true;

	protected string idTimeLabelSkill;
	protected float timeSkill;
	protected float timeAnimation;
	protected UILabel secondsLabelButton;
	float timeChangeLabelColor;
	bool blinkingUnits;
	Transform othersPool;
	Transform unitsPool;
	Vector3 destAnimation;
	bool inTheCenter;

	public enum Side
	{
		LEFT,
        RIGHT
	}

	/// <summary>
	/// Shared by all subclasses and capped at 3. RemoveObject lowers it, and
	/// UpdatePositionAnimation uses it to pick a side.
	/// </summary>
	static int num_animations=0;
	
	protected virtual void BlinkUnitsControl(){}
	protected virtual void StopBlinkControl(){}
	protected virtual void DoSkillSelected(){}
	
	protected virtual void CheckPositionAnimation(){}
	
	protected void GeneralUpdate()
	{
		timeAnimation -= Time.deltaTime;
		
		// "f0" rounds to whole seconds, so 2.6 shows as 3.
		secondsLabelButton.text = timeAnimation.ToString("f0");
		if (timeAnimation < timeChangeLabelColor && secondsLabelButton.color != Color.red)
		{
			secondsLabelButton.color = Color.red;
			// Grows only once, because the colour check stops repeats. InitVars resets the scale
			// to one.
			secondsLabelButton.gameObject.transform.localScale *= 1.2f;
		}
		
		// blinkingUnits makes BlinkUnitsControl run only once. With 15 seconds it fires at 5
		// seconds left.
		if (timeAnimation <= (timeSkill/3.0f) && blinkingUnits)
		{
			blinkingUnits=false;
			BlinkUnitsControl();			
		}
		
		
		if (timeAnimation <= 0.0f)
		{
			startAnimation = false;
			StopBlinkControl();
			secondsLabelButton.color = new Color (secondsLabelButton.color.r, secondsLabelButton.color.g, secondsLabelButton.color.b, 0.0f);
		}
	}
	
	public void StartAnimation()
	{
        // Returns at once if the effect is already running, so the skill is applied only once.
        if (startAnimation)
        {
            return;
        }

		secondsLabelButton.color = new Color (secondsLabelButton.color.r, secondsLabelButton.color.g, secondsLabelButton.color.b, 1.0f);
		startAnimation = true;
		ResumeGame ();
		DoSkillSelected();
			
		MomoUtil.SetChildsLayerOrder(transform.FindChild ("animation").gameObject, 5, "Background");

		Hashtable scaleParam = new Hashtable();
		scaleParam.Add("scale", new Vector3(gameObject.transform.localScale.x, gameObject.transform.localScale.y, gameObject.transform.localScale.z)*0.75f);
		scaleParam.Add("time", 1.0f);
		iTween.ScaleTo(gameObject, scaleParam);

		Hashtable moveParam = new Hashtable();
		moveParam.Add("name", "skillMove");
        // destAnimation is 0.75 above the start position that InitVars captured.
        moveParam.Add("position", destAnimation);
		moveParam.Add("time", 1.0f);
		moveParam.Add("oncomplete", "SetIsInBackGround");
		iTween.MoveTo(gameObject, moveParam);
	}
	
	public float CheckPositionInBackground(SkillAnimationController.Side side)
	{
		float offset = 4.5f;
        if (side == SkillAnimationController.Side.LEFT)
        {
            return -offset;
        }
        else if (side == SkillAnimationController.Side.RIGHT)
        {
            return offset;
        }

		return 0.0f;
	}
	
	public void UpdatePositionAnimation()
	{
		if (gameObject != null)
		{
			iTween.StopByName ("skillMove");
		}

        // With two effects this one moves 4.5 left of its target, and with three it moves 4.5
        // right. This happens only while it is still centred, and only once, because inTheCenter
        // is then cleared.
        if (num_animations == 2 && inTheCenter)
        {
            transform.position = new Vector3(destAnimation.x + CheckPositionInBackground(SkillAnimationController.Side.LEFT), destAnimation.y, destAnimation.z);
            
        }
        else if (num_animations == 3 && inTheCenter) 
		{
			transform.position = new Vector3(destAnimation.x + CheckPositionInBackground(SkillAnimationController.Side.RIGHT), destAnimation.y, destAnimation.z);
		} 

		inTheCenter = false;
	}
	
	protected void InitVars()
	{
		// x follows the main camera, and y is fixed at -1.
		gameObject.transform.position = new Vector3 (Camera.main.transform.position.x, -1, 0);
		
		blinkingUnits = true;
		startAnimation = false;
		timeAnimation = timeSkill;
		// With 10 seconds, the label turns red below about 3.3.
		timeChangeLabelColor = timeAnimation / 3.0f;
		secondsLabelButton = GameObject.Find(idTimeLabelSkill).GetComponent<UILabel>();
		secondsLabelButton.color = new Color (1.0f, 1.0f, 1.0f, 0.0f);
		secondsLabelButton.gameObject.transform.localScale = Vector3.one;
		destAnimation = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + 0.75f, gameObject.transform.position.z);
		inTheCenter = true;
		
		++num_animations;

        if (num_animations > 3)
        {
            num_animations = 3;
        }

		// Runs after the count goes up, so the other effects see the new total.
		CheckPositionAnimation ();
	}

    protected void RemoveObject()
    {
        iTween.Stop(gameObject);
        --num_animations;
        Destroy(gameObject, 0.5f);
    }

    public static void PauseGame()
    {
		Transform panelPause = Singleton<PrefabManager>.Instance.GetGeneralPrefab("PauseAnimationPanel");
		GameObject cameraUI = GameObject.FindGameObjectWithTag("cameraUI");
		NGUITools.AddChild(cameraUI, panelPause.gameObject);

		Singleton<EnemiesSpawnManager>.Instance.stopSpawningUnits = true;
		// ResumeGame restores the time scale under this same "cinematic" name.
		TimeScaleController.AddTimeScale ("cinematic", 0);
    }

    public static void ResumeGame()
    {
		Singleton<EnemiesSpawnManager>.Instance.stopSpawningUnits = false;
	
		GameObject panelPause = GameObject.Find ("PauseAnimationPanel(Clone)");

		if (panelPause != null) {
			Destroy (panelPause);
		}

		TimeScaleController.RestoreTimeScale ("cinematic");
    }
}
