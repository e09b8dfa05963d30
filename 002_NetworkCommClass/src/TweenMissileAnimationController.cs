/*
 * Drives a missile tween by handing each frame to the base update and the base forward step. When
 * a shot starts, the missile is reset to a fixed launch transform. When a hit is shown, the
 * optional hit effect is parked at the destination.
 */
using UnityEngine;

public class TweenMissileAnimationController : TweenAnimationController
{
    [SerializeField] GameObject hit_effect;
    [SerializeField] Transform initMissilPosition;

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
        targetMoving.transform.position = initMissilPosition.position;
    }
    protected override void SetNextPosition()
    {
        OnSetNextPositionForward();
    }
    protected override void ShowHitEffect()
    {
        if (hit_effect != null)
        {
            hit_effect.transform.position = destPosition;
        }
    }
    protected override void MovementGo()
    {
        if (moveableUnit.IsExhibitionUnit() || targetUnit == null)
        {
            return;
        }
        // Snap the missile back to the launch transform first, so each shot starts there rather
        // than where the previous one ended.
        InitMissilPosition();
        OnMovementGo();
    }
}
