/*
 * Runs a missile attack. The missile is placed at initMissilPosition, flies to a point a margin
 * short of the target at the target's height, then returns in a straight line to
 * initMissilPosition. The exhibition and no-target checks happen only in MovementGo, so
 * SetNextPosition does not repeat them.
 */
using UnityEngine;

public class TweenKyoujinMissileController : TweenAnimationController {
    [SerializeField]
    private Transform initMissilPosition;

    void Start()
    {
        OnStart();
    }
    void Update()
    {
        OnUpdate();
    }

    private void InitMissilPosition()
    {
        targetMoving.transform.position = initMissilPosition.position;
    }

    protected override void SetNextPosition()
    {
        if (movementGo && moveableUnit.GetTargetUnit() != null)
        {
            // The margin uses this unit's direction, so it stops in front of the target on the
            // side the missile comes from.
            destPosition = new Vector3(moveableUnit.GetTargetUnit().GetPosition().x - maringDistance * moveableUnit.direction, moveableUnit.GetTargetUnit().GetPosition().y, targetMoving.transform.position.z);
            // The timer goes from 0 to 1 over the go phase. Because the destination is recomputed
            // every frame, the path bends as the target moves.
            targetMoving.transform.position = Vector3.Lerp(initPositionAnimation, destPosition, timeAnimation);
        }
        else
        {
            // Also used when the target is lost during the go phase. It interpolates toward the
            // spawn transform's current position.
            targetMoving.transform.position = Vector3.Lerp(initPositionMovementReturn,initMissilPosition.position, timeAnimation);
        }
    }


    protected override void MovementGo()
    {
        if (moveableUnit.IsExhibitionUnit() || targetUnit == null)
            return;
        
        InitMissilPosition();
        OnMovementGo();
    }
}
