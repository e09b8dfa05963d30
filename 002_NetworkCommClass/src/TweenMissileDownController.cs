/*
 * Aims and flies a missile at the unit's current target, re-reading the target's position every
 * frame while going out. The missile is rotated once at launch to face the target. On the way back
 * it lerps toward destPosition from the base's return start point, and the attack point is placed
 * on the destination for the hit.
 */
using UnityEngine;

public class TweenMissileDownController : TweenAnimationController
{
    [SerializeField] Transform attackPoint;

    private float angle;

    void Start()
    {
        OnStart();
    }
    void Update()
    {
        OnUpdate();
    }
    void InitMissilPosition()
    {
        // Vector3.Angle is unsigned (0–180) and measured from Vector3.left, then applied as -angle
        // around z; a target straight to the left gives 0 and no rotation.
        angle = Vector3.Angle(moveableUnit.GetTargetUnit().GetPosition() - targetMoving.transform.position, Vector3.left);
        targetMoving.transform.rotation = Quaternion.Euler(0, 0, -angle);
    }
    protected override void SetNextPosition()
    {
        if (movementGo)
        {
            var currentTarget = moveableUnit.GetTargetUnit();
            if (currentTarget != null)
            {
                // Stop short of the target by maringDistance on the unit's facing side, e.g.
                // target x 10, margin 1, direction 1 gives dest x 9; if the target is gone, the
                // last destPosition is kept.
                destPosition = new Vector3(currentTarget.GetPosition().x - maringDistance * moveableUnit.direction, currentTarget.GetPosition().y, currentTarget.GetPosition().z);
            }
            targetMoving.transform.position = Vector3.Lerp(initPositionAnimation, destPosition, timeAnimation);
        }
        else
        {
            targetMoving.transform.position = Vector3.Lerp(initPositionMovementReturn, destPosition, timeAnimation);
        }
    }
    protected override void MovementGo()
    {
        if (moveableUnit.IsExhibitionUnit() || targetUnit == null)
        {
            return;
        }
        InitMissilPosition();
        OnMovementGo();
    }
    protected override void ShowHitEffect()
    {
        attackPoint.position = destPosition;
    }

}
