/*
 * Runs a projectile attack that starts at attackPoint and flies straight to the target's
 * "centerAnimation" child. It then arcs back to returnPoint along a three-point iTween path that
 * peaks 0.7 units above the midpoint. MovementGo must find centerAnimation before SetNextPosition
 * runs, and it does so because updating only begins in OnMovementGo.
 */
using UnityEngine;

public class TweenChidaController : TweenAnimationController {

    private Vector3[] pathReturn;
    private float percetangePath_;

    [SerializeField]
    private Transform attackPoint;

    [SerializeField]
    private Transform returnPoint;

    private Transform centerAnimation;
    void Start()
    {
        OnStart();
    }
    void Update()
    {
        OnUpdate();
    }

    protected override void SetNextPosition()
    {
        if (moveableUnit.IsExhibitionUnit() || targetUnit == null)
            return;
        
        if (movementGo)
        {
            // Follows the centre point's current position, so the projectile tracks the target
            // while it moves.
            destPosition = centerAnimation.position;

            targetMoving.transform.position = Vector3.Lerp(initPositionAnimation, destPosition, timeAnimation);
        }
        else
        {
            // The divisor equals 1, so the percentage is just the timer. Values of 1 or more are
            // clamped to the end of the path.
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

    protected override void MovementGo()
    {
        if (moveableUnit.IsExhibitionUnit() || targetUnit == null)
            return;
        targetMoving.transform.position = attackPoint.position;
        centerAnimation = MomoUtil.GetChildTransformResursive(targetUnit.gameObject, "centerAnimation");

        OnMovementGo();
    }

    protected override void MovementReturn()
    {
        if (moveableUnit.IsExhibitionUnit() || targetUnit == null)
            return;

        percetangePath_ = 0;
        pathReturn = new Vector3[3];
        // The return starts from the last go destination rather than the mover's live position, so
        // the path begins where the flight aimed.
        pathReturn[0] = destPosition;
        pathReturn[1] = Vector3.Lerp(destPosition, returnPoint.position, 0.5f) + Vector3.up * 0.7f;
        pathReturn[2] = returnPoint.position;

        // Puts the mover at the start of the path before the return timer begins.
        iTween.PutOnPath(targetMoving, pathReturn, 0);

        OnMovementReturn();
    }
}
