/*
 * Runs a missile attack. The missile is placed at initMissilPosition, flies in a straight line to
 * the target's current position, then returns in a straight line to returnPositionShield. The base
 * timer drives both phases, and the end of the return fires AnimationCompleteEvent.
 */
using UnityEngine;

public class TweenChuuseiShikiController : TweenAnimationController {
    [SerializeField]
    private Transform initMissilPosition;

    [SerializeField]
    private Transform returnPositionShield;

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
        if (moveableUnit.IsExhibitionUnit() || targetUnit == null)
            return;
        
        // If the target is lost during the go phase, the return branch runs instead and
        // interpolates from the last stored return start.
        if (movementGo && moveableUnit.GetTargetUnit() != null)
        {
            destPosition = moveableUnit.GetTargetUnit().GetPosition();
            targetMoving.transform.position = Vector3.Lerp(initPositionAnimation, destPosition, timeAnimation);
        }
        else
        {
            // Reads the shield position every frame, so the return follows that transform if it
            // moves.
            targetMoving.transform.position = Vector3.Lerp(initPositionMovementReturn, returnPositionShield.position, timeAnimation);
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
