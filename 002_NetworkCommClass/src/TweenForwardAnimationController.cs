/*
 * Runs a straight horizontal lunge to a point a margin short of the target, using the base forward
 * interpolation. The attack event applies the hit and stops the mover, but it does not start the
 * return; that needs its own MovementReturn call.
 */
using UnityEngine;

public class TweenForwardAnimationController : TweenAnimationController {

    void Start()
    {
        OnStart();
    }
    void Update()
    {
        OnUpdate();
    }

    #region override Function

    protected override void GroupAttackEvent()
    {
        if (moveableUnit.IsExhibitionUnit() || targetUnit == null)
            return;
        
        ShowHitEffect();
        moveableUnit.OnAnimationAttackEvent();

        startUpdate = false;
    }

    protected override void SetNextPosition()
    {
        if (moveableUnit.IsExhibitionUnit() || targetUnit == null)
            return;
        
        OnSetNextPositionForward();
    }
    #endregion
}
