/*
 * Keeps a unit's Animator and its Rigidbody2D horizontal velocity in step, scaling both by
 * slowRate, which is 1 normally, 0.2 when slowed and 0 when frozen, freeze taking precedence.
 * Three speeds are kept: originalSpeedMove is the base, speedMove is the current value and
 * previousSpeedMove is the last moving speed. SetVelocity only acts while previousSpeedMove is
 * above zero, which is why Freeze and Slow store a non-zero speed there before stopping the unit.
 * SelectAnimation maps each animation state to animator triggers and velocity changes, and
 * animation events are forwarded to the main body with SendMessage.
 */
using UnityEngine;

[System.Serializable]
public class AmounAnimations {
	public int idleAmount;
	public int runAmount;
	public int attackAmount;
	public int hurtAmount;
	public int deathAmount;
	
}

/// <summary>
/// This component is responsible for managing animations state
/// </summary>
public class AnimationController : MonoBehaviour
{
	public enum AnimationCharacter{ idle, run, hurt, attack, death };
    
    [SerializeField]
    private AmounAnimations amountAnimations;
	
    public Animator anim;
    public GameObject mainBody;

	/// <summary>
	/// Last state given to SelectAnimation; idle, attack and hurt count as standing, which blocks
	/// speed updates in UpdateSpeedMove.
	/// </summary>
	[HideInInspector]public AnimationCharacter animationCharacter= AnimationCharacter.idle;
	
    private float speedMove;
    /// <summary>
    /// Base movement speed; slowed or frozen speeds are always derived from it, so repeated slows
    /// do not stack.
    /// </summary>
    private float originalSpeedMove;
    /// <summary>
    /// Acts as the gate in SetVelocity and UpdateSpeedMove: velocity is only written while it is
    /// above zero.
    /// </summary>
    private float previousSpeedMove;
    private float currentSpeedMove;

    private MoveableUnit moveableUnit;
	[HideInInspector]public bool freezeActivated = false;
	[HideInInspector]public float slowRate = 1.0f;
    private bool slowActivated = false;
    private bool buffSpeedActivated = false;
    /// <summary>
    /// Captured once in Awake and restored by Reset and by the hurt animation on regular units.
    /// </summary>
    private Vector3 originalLocalPosAnimation;

    //puppet 2D extra vars
    public bool bFilpModeForPuppet2d = false;
    private float previousSpeedPause;

    public float originalAnimSpeed { get; set; }

    void Awake(){
        
		moveableUnit = mainBody.GetComponent<MoveableUnit>();
      	// Animator speed is always recomputed from this base times slowRate, never from its
      	// current value.
      	originalAnimSpeed = anim.speed;
		originalLocalPosAnimation = this.transform.localPosition;
		slowRate = 1.0f;
    }

    /// <summary>
    /// Zeroing goes through SetVelocity, so it only takes effect when the unit had a positive
    /// speed.
    /// </summary>
    public void PauseTornado()
    {
        this.gameObject.transform.parent.gameObject.GetComponent<MoveableUnit>().tempPause = true;
        SetVelocity(0);
    }

    public void ResumeTornado()
    {
        // Speed is reapplied before clearing the pause so a slow or freeze active meanwhile is
        // respected.
        UpdateSlowRate();
        UpdateSpeedMove();
        this.gameObject.transform.parent.gameObject.GetComponent<MoveableUnit>().tempPause = false;
    }

    /// <summary>
    /// Updates the slow rate depending if the unit is slow or frozen
    /// </summary>
    void UpdateSlowRate(){

        if (freezeActivated)
        {
			slowRate = 0.0f;
        }
        else if (slowActivated)
        {
        	slowRate = 0.2f;
        }else{
			slowRate = 1.0f;
		}

    }

    /// <summary>
    /// Example: originalSpeedMove 2 and slowRate 0.2 give speedMove 0.4, and the body's x velocity
    /// becomes 0.4 times the direction while y is kept.
    /// </summary>
    void UpdateSpeedMove(){
        if (anim == null) {
			return;
		}

		anim.speed = originalAnimSpeed * slowRate;

		if(previousSpeedMove > 0 && IsStandAnimationState() == false){
			speedMove = originalSpeedMove * slowRate;
			mainBody.rigidbody2D.velocity = new Vector2 (speedMove * moveableUnit.direction, mainBody.rigidbody2D.velocity.y);
		}
    }

    private bool IsStandAnimationState (){
		if(animationCharacter == AnimationCharacter.idle || animationCharacter == AnimationCharacter.attack || animationCharacter == AnimationCharacter.hurt){
			return true;
		}else{
			return false;
		}
	}
    /// <summary>
    /// Unlike UpdateSpeedMove, this requires the current speedMove to be positive and
    /// previousSpeedMove to be at least zero, so a unit stopped at zero speed stays stopped after
    /// the slow ends.
    /// </summary>
    void UpdateSpeedMoveSlowReset(){

		if (anim == null) {
			return;
		}
		
		anim.speed = originalAnimSpeed * slowRate;
		
		if(IsStandAnimationState() == false){
			if(previousSpeedMove > 0 && speedMove > 0 || previousSpeedMove == 0 && speedMove > 0){
				
				speedMove = originalSpeedMove * slowRate;
				mainBody.rigidbody2D.velocity = new Vector2 (speedMove * moveableUnit.direction, mainBody.rigidbody2D.velocity.y);
			}
		}
    }

    /// <summary>
    /// Storing the non-zero speed first keeps the SetVelocity gate open after the unit is stopped,
    /// so FreezeReset can restore movement.
    /// </summary>
    public void Freeze(){
        
		if(speedMove != 0){
			previousSpeedMove = speedMove;
        }

		freezeActivated = true;
		UpdateSlowRate();
		UpdateSpeedMove();
		Debug.Log(previousSpeedMove);
    }

    public void FreezeReset(){
        freezeActivated = false;
		UpdateSlowRate();
		UpdateSpeedMove();
		Debug.Log(previousSpeedMove);
    }

    /// <summary>
    /// While frozen only the flag is recorded; FreezeReset later picks up the slow through
    /// UpdateSlowRate.
    /// </summary>
    public void Slow(){
		slowActivated = true;
        
        if(freezeActivated == false){
			if(speedMove != 0){
				previousSpeedMove = speedMove;
			}
			slowRate = 0.2f;
			UpdateSpeedMove();
		}
        Debug.Log(previousSpeedMove);
    }

    /// <summary>
    /// While frozen, clearing the flag is enough because FreezeReset recomputes the rate.
    /// </summary>
    public void SlowReset(){
        slowActivated = false;
        if(freezeActivated == false){
			UpdateSlowRate();
			UpdateSpeedMoveSlowReset();
		}
    }


    /// <summary>
    /// Restores lost properties in the rigidbody derivated from freeze or slow animation
    /// </summary>
    public void Reset()
    {
		// Restores direction, position, flags, animator speed and a positive x scale, then returns
		// to idle.
		speedMove = 0f;
		
        moveableUnit = mainBody.GetComponent<MoveableUnit>();
        moveableUnit.direction = 1;
        this.transform.localPosition = originalLocalPosAnimation;

        if(moveableUnit.tweenAnimationController_ != null){
			moveableUnit.tweenAnimationController_.StopAnimation();
        }

        freezeActivated = false;
        slowActivated = false;
        buffSpeedActivated = false;
        anim.speed = originalAnimSpeed;

		mainBody.transform.localScale = new Vector3( Mathf.Abs(mainBody.transform.localScale.x), mainBody.transform.localScale.y, mainBody.transform.localScale.z);
		SelectAnimation(AnimationCharacter.idle);
    }

    /// <summary>
    /// Sets the speed move variable so the unit could move
    /// </summary>
    /// <param name="speed">Speed.</param>
    public void SetSpeedMove(float speed){
        previousSpeedMove = speed;
        originalSpeedMove = speed;
        speedMove = speed;
    }

    /// <summary>
    /// Sets the buff that may be acitvated during the gameplay (castle-skills)
    /// </summary>
    /// <param name="speed">Speed.</param>
    public void SetBuff(float speed){
        buffSpeedActivated = !buffSpeedActivated;
        
        originalSpeedMove = speed;

        if(freezeActivated == false){
			if(buffSpeedActivated){
			    previousSpeedMove = originalSpeedMove;
			}
			
			UpdateSpeedMove();
		}

        Debug.Log("SPEED BUFF ACTION: " + speedMove);

    }
    
    /// <summary>
    /// Sets the speed velocity
    /// </summary>
    /// <param name="Speed">Speed.</param>
    public void SetVelocity(float Speed){
        if(previousSpeedMove > 0){
            speedMove = Speed;
            mainBody.rigidbody2D.velocity = new Vector2 (speedMove * moveableUnit.direction, mainBody.rigidbody2D.velocity.y);
			if(anim != null){
				anim.SetFloat("speed", speedMove);
			}
        }
    }

    /// <summary>
    /// Select the right animation state for the current visual object
    /// </summary>
    /// <param name="animationSelected">Animation selected.</param>
    public void SelectAnimation(AnimationCharacter animationSelected){
        animationCharacter = animationSelected;

        // Exhibition units get animation changes with little or no movement: run only sets the
        // animator parameter and death plays the hurt trigger.
        if (moveableUnit != null && moveableUnit.IsExhibitionUnit ()) {
			switch(animationSelected){
				
				case AnimationCharacter.attack:
					anim.SetTrigger("attack");
				break;
				
				case AnimationCharacter.hurt:
					SetVelocity(0);
					anim.SetTrigger("hurt");
				break;
				
				case AnimationCharacter.run:
					anim.SetFloat("speed", 1);
				break;

				case AnimationCharacter.idle:
					SetVelocity(0);
				break;
				
				case AnimationCharacter.death:
					SetVelocity(0);
					anim.SetTrigger("hurt");
				break;
            
        	}
		}else{

			switch(animationSelected){
				
				case AnimationCharacter.attack:
					SetVelocity(0);
					anim.SetTrigger("attack");
				break;
				
				case AnimationCharacter.hurt:
				
					SetVelocity(0);
					anim.SetTrigger("hurt");
					
					if( mainBody.GetComponent<Unit>().IsExhibitionUnit() == false){
						this.transform.localPosition = originalLocalPosAnimation;
					}
				break;
				
				case AnimationCharacter.run:

                    // A stopped unit resumes at its base speed scaled by the current slow rate.
                    if (speedMove <= 0)
						SetVelocity(originalSpeedMove * slowRate);
                    else
                        SetVelocity(speedMove);
				break;
				
				case AnimationCharacter.idle:
					
                    SetVelocity(0);
				break;
				
				case AnimationCharacter.death:
					// Animator speed is restored so the death animation plays even when the unit
					// is frozen or slowed.
					anim.speed = originalAnimSpeed;
					SetVelocity(0);
					anim.SetTrigger("death");
				break;

			}
		}



    }

    /// <summary>
    /// Gets the movement direction
    /// </summary>
    /// <returns>The movement direction.</returns>
    public int GetMovementDirection(){
        return moveableUnit.direction;
    }

    /// <summary>
    /// Sets the direction
    /// </summary>
    /// <param name="dir">Dir.</param>
    public void SetDirection(int dir){
        moveableUnit.direction = dir;
        Puppet2D_GlobalControl puppetControl = this.GetComponent<Puppet2D_GlobalControl> ();
        if (puppetControl != null) 
        {
            // Negative directions show the opposite of the configured flip mode.
            puppetControl.flip = (dir < 0) ? !bFilpModeForPuppet2d : bFilpModeForPuppet2d;
        }
        else
        {
            // Multiplies the current x scale, so passing -1 reverses the present facing rather
            // than setting an absolute one.
            mainBody.transform.localScale = new Vector3(mainBody.transform.localScale.x * dir, mainBody.transform.localScale.y, mainBody.transform.localScale.z);
        }
        // Reapplies the current speed so the velocity sign follows the new direction.
        SetVelocity(speedMove);
    }

    /// <summary>
    /// Events that call different parts of game logic
    /// </summary>
    public void AttackEvent(){
        // Attack hits are suppressed while frozen; DontRequireReceiver lets these messages go
        // unanswered without an error.
        if(freezeActivated == false){
            mainBody.SendMessage("OnAnimationAttackEvent", SendMessageOptions.DontRequireReceiver);
        }
    }

    public void AttackEndEvent(){
        mainBody.SendMessage("OnAnimationAttackEndEvent", SendMessageOptions.DontRequireReceiver);
    }

    public void DeathEvent(){
        mainBody.SendMessage("OnDeathEvent", SendMessageOptions.DontRequireReceiver);
    }

    public void ShowMeleeEffectHit(){
        mainBody.SendMessage("ShowMeleeEffectHit", SendMessageOptions.DontRequireReceiver);
    }

    public void RunEffect(){
        mainBody.SendMessage("ShowRunEffect", SendMessageOptions.DontRequireReceiver);
    }

    public void PlayIdleSound(){
        
        Singleton<UnitSoundPlayer>.Instance.Play( moveableUnit.unitId , UnitSoundPlayer.ActionID.IDLE);
        
    }

}
