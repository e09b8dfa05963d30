/*
 * Base class for attack tweens. Each attack has a go phase and a return phase, and both run on a
 * normalized timer, timeAnimation, that goes from 0 to 1. OnUpdate advances the timer and calls
 * SetNextPosition, which subclasses override to place targetMoving. MovementGo and MovementReturn
 * reset the timer from a frame count and framesPerSecondAttack. The end of the go phase only stops
 * updating; the end of the return phase fires AnimationCompleteEvent. A subclass Start must call
 * OnStart before any movement, because OnStart captures the Animator and the positions that later
 * resets go back to.
 */
using UnityEngine;

public abstract class TweenAnimationController : MonoBehaviour {

    #region Variables

    #region Components

    [SerializeField]
    [Header("References")]
    protected MoveableUnit moveableUnit;
    [SerializeField]
    protected GameObject targetMoving;
    #endregion

    #region Animation Movement
    [Header("Animation Movement")]
    [SerializeField]
    protected int numFramesGo;
    [SerializeField]
    protected int numFramesReturn;
    [SerializeField]
    protected float framesPerSecondAttack;
    [SerializeField]
    protected float maringDistance;
    #endregion
    #region protected Variables

    protected Vector3 initLocalPositionAnimation;
    protected Vector3 initPositionAnimation;
    protected Vector3 destPosition;
    /// <summary>
    /// Where the current return began, used as the start point of the return interpolation.
    /// </summary>
    protected Vector3 initPositionMovementReturn;
    protected Vector3 initlocalScale;

    protected float frameRate;
    protected float timeAnimation;
    protected float timeTotalAnimation;
    /// <summary>
    /// Equals 1 / timeTotalAnimation, so deltaTime times scaleTime advances the timer by the
    /// fraction of the phase that has passed.
    /// </summary>
    protected float scaleTime;

    protected Animator animator;
    protected bool movementGo;

    #endregion
    #region Public Variables

    public bool startUpdate { get; set;}
    public bool isPaused { get; set; }
    [HideInInspector]
    public Unit targetUnit;

    #endregion
    #endregion
    #region Event Function

    /// <summary>
    /// If no targetMoving is assigned, this GameObject is used. Its scale and its local and world
    /// positions are captured here as the values to restore.
    /// </summary>
    protected void  OnStart()
    {
        isPaused = false;
        startUpdate = false;
        movementGo = false;
        timeAnimation = 0;
        animator = gameObject.GetComponent<Animator>();

        if (targetMoving == null)
        {
            targetMoving = gameObject;
        }
        initlocalScale = targetMoving.transform.localScale;
        initLocalPositionAnimation = targetMoving.transform.localPosition;
        initPositionAnimation = targetMoving.transform.position;
    }

    protected void OnUpdate()
    {
        if (!startUpdate)
            return;

        // Death or stun cancels the tween. StopAnimation is virtual, so any extra resets a
        // subclass adds also run.
        if (moveableUnit.IsDie() || moveableUnit.state_ == MoveableUnit.UNIT_LOGIC_STATE.STUN)
        {
            StopAnimation();
            return;
        }

        // Example: with scaleTime 3 and a 0.016 s frame, the timer grows by 0.048 per frame and
        // passes 1 after about 21 frames.
        timeAnimation += Time.deltaTime * scaleTime;
        SetNextPosition();

        // At the end of the go phase updating stops and nothing else happens until MovementReturn
        // is called. Only the end of the return phase fires AnimationCompleteEvent.
        if (movementGo && timeAnimation > 1)
        {
            startUpdate = false;
        }
        else if (timeAnimation > 1)
        {
            startUpdate = false;
            AnimationCompleteEvent();
        }
    }

    #endregion
    #region Public Functions

    /// <summary>
    /// Clears a pending "attack" trigger so the animator does not replay the attack, then puts the
    /// mover back at its original local position.
    /// </summary>
    protected void OnStopAnimation()
    {
        animator.ResetTrigger("attack");

        startUpdate = false;
        targetMoving.transform.localPosition = initLocalPositionAnimation;
    }

    protected void OnMovementGo()
    {
        // Records the start point again on every attack, so the return goes to where this attack
        // started.
        initPositionAnimation = targetMoving.transform.position;

        timeAnimation = 0;
        // Example: 10 frames at 30 fps gives about 0.333 s and a scaleTime of 3.
        timeTotalAnimation = numFramesGo * (1 / framesPerSecondAttack);
        scaleTime = 1 / timeTotalAnimation;

        movementGo = true;
        startUpdate = true;
    }

    protected void OnMovementReturn()
    {
        initPositionMovementReturn = targetMoving.transform.position;
        destPosition = initPositionAnimation;

        timeAnimation = 0;
        timeTotalAnimation = numFramesReturn * (1 / framesPerSecondAttack);
        scaleTime = 1 / timeTotalAnimation;
        movementGo = false;
        startUpdate = true;
    }

    protected void OnSetNextPositionForward()
    {
        // On the go phase only x moves, toward the target minus the margin, while y and z stay the
        // same. Otherwise the mover interpolates from the return start to destPosition, which
        // OnMovementReturn set to the attack's start point.
        if (movementGo && moveableUnit.GetTargetUnit() != null)
        {
            destPosition = new Vector3(moveableUnit.GetTargetUnit().GetPosition().x - maringDistance * moveableUnit.direction, targetMoving.transform.position.y, targetMoving.transform.position.z);
            targetMoving.transform.position = Vector3.Lerp(initPositionAnimation, destPosition, timeAnimation);
        }
        else
        {
            targetMoving.transform.position = Vector3.Lerp(initPositionMovementReturn, destPosition, timeAnimation);
        }
    }

    /// <summary>
    /// These non-virtual entry points forward to the virtual hooks, so any subclass override is the
    /// one that runs.
    /// </summary>
    protected void CallMovementGo()
    {
        MovementGo();
    }

    protected void CallMovementReturn()
    {
        MovementReturn();
    }

    protected void CallGroupAttackEvent()
    {
        GroupAttackEvent();
    }
    #endregion

    #region protected Functions
    protected virtual void ShowHitEffect()
    {
    }

    protected virtual void SetNextPosition()
    {
    }

    protected virtual void AnimationCompleteEvent()
    {
    }
    /// <summary>
    /// By default the order is: hit effect, damage callback on the unit, then start the return.
    /// </summary>
    protected virtual void GroupAttackEvent()
    {
        ShowHitEffect();
        moveableUnit.OnAnimationAttackEvent();
        MovementReturn();
    }
    protected virtual void MovementGo()
    {
        OnMovementGo();
    }

    protected virtual void MovementReturn()
    {
        OnMovementReturn();
    }
    #endregion

    public virtual void StopAnimation()
    {
        OnStopAnimation();
    }
}
