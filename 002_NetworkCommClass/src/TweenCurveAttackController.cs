/*
 * Moves targetMoving along a three-point iTween arc, and movementCurve shapes how progress along
 * the arc relates to time. The go arc rises by heightCurve and lands just short of the target. The
 * return plays that path backwards, with the animator running at speedAnimationReturn.
 * GroupAttackEvent stops the timer at the hit, so the return needs a separate MovementReturn call.
 * Exhibition units never update, and the shadow follows the mover's local x.
 */
using UnityEngine;

public class TweenCurveAttackController : TweenAnimationController {

    #region References Variables

    [Header("References")]
    [SerializeField]
    protected GameObject shadow;

    #endregion
    #region Curve Settings
    [Header("Curve Settings")]
    [SerializeField]
    protected AnimationCurve movementCurve;
    [SerializeField]
    protected float heightCurve;

    /// <summary>
    /// Fraction of the horizontal attack distance at which the raised middle control point sits.
    /// For example, 0.5 puts the peak halfway.
    /// </summary>
    [SerializeField]
    protected float middlePointCurve = 0.5f;
    protected float percetangePath_;
    #endregion

    #region Speed 

    [Header("Speed Animation")]
    [SerializeField]
    private float speedAnimationGo = 1;

    [SerializeField]
    private float speedAnimationReturn = 1.5f;
    #endregion

    #region Protected Variables
    protected Vector3[] pathMovement;
    /// <summary>
    /// Horizontal distance to the target when the go phase starts, used to place the peak of the
    /// arc.
    /// </summary>
    protected float lenghtAttack;
    protected Vector3 shadowInitPosition;
    #endregion

    #region Event Function
    void Start()
    {
        OnStartTweenCurve();
    }
    void Update()
    {
        OnUpdateTweenCurve();
    }

    protected void OnStartTweenCurve()
    {
        shadowInitPosition = shadow.transform.localPosition;
        OnStart();
    }

    protected void OnUpdateTweenCurve()
    {
        // Exhibition units skip the base update completely, so their tweens never advance.
        if (moveableUnit.IsExhibitionUnit())
            return;
        
        OnUpdate();
        if (shadow != null)
        {
            // Uses local coordinates so the shadow stays aligned with the mover inside the same
            // parent.
            shadow.transform.localPosition = new Vector3(targetMoving.transform.localPosition.x + shadowInitPosition.x, shadow.transform.localPosition.y, 0);
        }
    }

    #endregion

    #region Override Function

    /// <summary>
    /// Unlike the base, this does not start the return. It only freezes the mover where it hit.
    /// </summary>
    protected override void GroupAttackEvent()
    {
        if (moveableUnit.IsExhibitionUnit() || targetUnit == null)
            return;

        ShowHitEffect();
        moveableUnit.OnAnimationAttackEvent();

        startUpdate = false;
    }

    /// <summary>
    /// Snaps to the end of the return path, which is the attack's start, and restores the go speed
    /// for the next attack.
    /// </summary>
    protected override void AnimationCompleteEvent()
    {
        iTween.PutOnPath(targetMoving, pathMovement, 1);
        animator.speed = speedAnimationGo;
    }
    protected override void SetNextPosition()
    {
        if (moveableUnit.IsExhibitionUnit() || targetUnit == null)
            return;
        
        if (movementGo)
        {
            // The curve turns the linear timer into eased progress along the path. The end point
            // is re-aimed every frame at the target's current x, at the start height.
            percetangePath_ = movementCurve.Evaluate(timeAnimation);
            pathMovement[pathMovement.Length - 1] = new Vector3(targetUnit.GetPosition().x - maringDistance * moveableUnit.direction, initPositionAnimation.y, 0);
        }
        else
        {
            percetangePath_ = movementCurve.Evaluate(timeAnimation);
        }

        // Once the timer reaches 1 the mover is clamped to the path end, in case the curve gives
        // values outside its range.
        if (timeAnimation < 1)
        {
            iTween.PutOnPath(targetMoving, pathMovement, percetangePath_);
        }
        else
        {
            iTween.PutOnPath(targetMoving, pathMovement, 1);
        }
    }
    public override void StopAnimation()
    {
        OnStopAnimation();

        animator.speed = speedAnimationGo;
        shadow.transform.localPosition = shadowInitPosition;
    }
   
    protected override void MovementGo()
    {   
        if (moveableUnit.IsExhibitionUnit() || targetUnit == null)
            return;
       
        lenghtAttack = Mathf.Abs(targetMoving.transform.position.x - targetUnit.GetPosition().x);

        animator.speed = speedAnimationGo;
        initPositionAnimation = targetMoving.transform.position;
        percetangePath_ = 0;

        timeAnimation = 0;
        timeTotalAnimation = numFramesGo * (1 / framesPerSecondAttack);
        scaleTime = 1 / timeTotalAnimation;

        // AnimationCurve.keys returns a copy, so the curve has to be rebuilt for the change to
        // take effect. The last key's time becomes 1, which makes the curve cover the normalized
        // timer.
        Keyframe[] keyframe = movementCurve.keys;
        keyframe[keyframe.Length - 1].time = timeTotalAnimation * scaleTime;
        movementCurve = new AnimationCurve(keyframe);

        CreatePathMovementGo();

        movementGo = true;
        startUpdate = true;
    }

    protected override void MovementReturn()
    {
        if (moveableUnit.IsExhibitionUnit())
            return;
        
        animator.speed = speedAnimationReturn;
        percetangePath_ = 0;

        timeAnimation = 0;
        // Dividing by the animator speed keeps movement in step with the faster animation.
        // Example: 15 frames at 30 fps with speed 1.5 gives about 0.333 s and a scaleTime of 3.
        timeTotalAnimation = numFramesReturn * (1 / framesPerSecondAttack) / animator.speed;
        scaleTime = 1 / timeTotalAnimation;

        CreatePathMovementReturn();

        movementGo = false;
        startUpdate = true;
    }

    protected override void ShowHitEffect()
    {
        // Moves the "hit_effect" child to the mover's current x, keeping its own y and z.
        Transform hitEffect_ = MomoUtil.GetChildTransformResursive(gameObject, "hit_effect");
        if (hitEffect_ != null)
            hitEffect_.position = new Vector3(targetMoving.transform.position.x, hitEffect_.position.y, hitEffect_.position.z);
    }

    #endregion

    protected virtual void CreatePathMovementGo()
    {
        pathMovement = new Vector3[3];
        pathMovement[0] = targetMoving.transform.position;
        // The peak sits along the unit's direction at middlePointCurve of the attack distance,
        // raised by heightCurve.
        pathMovement[1] = new Vector3(targetMoving.transform.position.x + lenghtAttack * middlePointCurve * moveableUnit.direction, targetMoving.transform.position.y + heightCurve, targetMoving.transform.position.z);
        pathMovement[2] = new Vector3(targetUnit.GetPosition().x - maringDistance * moveableUnit.direction, targetMoving.transform.position.y, 0);
    }

    /// <summary>
    /// Reverses the current path. Because the go phase kept updating its last point, the return
    /// starts where the lunge actually ended.
    /// </summary>
    protected virtual void CreatePathMovementReturn()
    {
        Vector3[] tempVector = new Vector3[3];
        pathMovement.CopyTo(tempVector, 0);
        pathMovement = new Vector3[3];
        pathMovement[0] = tempVector[2];
        pathMovement[1] = tempVector[1];
        pathMovement[2] = tempVector[0];
    }
}
