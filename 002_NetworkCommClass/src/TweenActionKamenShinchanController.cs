/*
 * Runs an attack where targetMoving goes in a straight line to the target, then hops back to its
 * start along a three-point iTween arc lifted by heightReturnJump. A shadow follows the mover's x
 * position every frame. Start saves the shadow's offset before calling OnStart, and the base
 * OnUpdate drives SetNextPosition with the normalized timer.
 */
using UnityEngine;

public class TweenActionKamenShinchanController : TweenAnimationController {

    [SerializeField]
    private float heightReturnJump;

    [SerializeField]
    private GameObject main_body_run;

    [SerializeField]
    private GameObject shadow;

    private Vector3[] pathReturn;

    private float percetangePath_;

    private Vector3 initPositionAttack;

    private Vector3 shadowInitPosition;

    void Start()
    {
        shadowInitPosition = shadow.transform.localPosition;
        OnStart();
    }
    void Update()
    {
        OnUpdate();
        if (shadow != null)
        {
            // The shadow's x is the mover's world x plus the shadow's saved local x offset. Its y
            // stays where it is and its z is set to 0.
            shadow.transform.position = new Vector3(targetMoving.transform.position.x + shadowInitPosition.x, shadow.transform.position.y, 0);
        }
    }
    /// <summary>
    /// Replaces OnMovementGo so that initPositionAttack, not initPositionAnimation, holds the lunge
    /// start. Example: 12 frames at 24 fps gives 0.5 s, so scaleTime is 2 and the timer reaches 1
    /// after half a second.
    /// </summary>
    protected override void MovementGo()
    {
        if (moveableUnit.IsExhibitionUnit() || targetUnit == null)
            return;
        initPositionAttack = targetMoving.transform.position;

        timeAnimation = 0;
        timeTotalAnimation = numFramesGo * (1 / framesPerSecondAttack);
        scaleTime = 1 / timeTotalAnimation;

        movementGo = true;
        startUpdate = true;
    }

    protected override void MovementReturn()
    {
        if (moveableUnit.IsExhibitionUnit() || targetUnit == null)
            return;
        percetangePath_ = 0;

        pathReturn = new Vector3[3];
        pathReturn[0] = targetMoving.transform.position;
        // The middle control point is halfway between the current position and home, raised by
        // heightReturnJump, which gives the hop its arc.
        pathReturn[1] = Vector3.Lerp(targetMoving.transform.position, initPositionAnimation, 0.5f) + Vector3.up * heightReturnJump;
        pathReturn[2] = initPositionAnimation;
        // Puts the mover at the start of the path before OnMovementReturn resets the timer, so the
        // first return frame does not jump.
        iTween.PutOnPath(targetMoving, pathReturn, 0);

        OnMovementReturn();
    }

    protected override void SetNextPosition()
    {
        if (moveableUnit.IsExhibitionUnit() || targetUnit == null)
            return;

        if (movementGo)
        {
            // Reads the target's position every frame, so the lunge follows a target that is
            // moving.
            destPosition = targetUnit.GetPosition();

            targetMoving.transform.position = Vector3.Lerp(initPositionAttack, destPosition, timeAnimation);
        }
        else
        {
            // timeTotalAnimation times scaleTime is 1, so the percentage equals timeAnimation.
            // Values of 1 or more are clamped, because the timer can pass 1 on the last frame.
            percetangePath_ = timeAnimation / (timeTotalAnimation * scaleTime);
            if (percetangePath_ < 1)
            {
                iTween.PutOnPath(targetMoving, pathReturn, percetangePath_);
            }
            else
            {
                iTween.PutOnPath(targetMoving, pathReturn, 1);
            }
        }
    }

    /// <summary>
    /// Resets the shadow, the lunge start and the body's offset before the base reset moves the
    /// mover back home.
    /// </summary>
    public override void StopAnimation()
    {
        shadow.transform.localPosition = shadowInitPosition;
        initPositionAttack = Vector3.zero;
        main_body_run.transform.localPosition = Vector3.zero;
        OnStopAnimation();
    }

    /// <summary>
    /// Puts the mover and the running body back at their local origin, then records that world
    /// position as the return target.
    /// </summary>
    private void InitPositions()
    {
        targetMoving.transform.localPosition = Vector3.zero;
        main_body_run.transform.localPosition = Vector3.zero;
        initPositionAnimation = targetMoving.transform.position;
    }
}
