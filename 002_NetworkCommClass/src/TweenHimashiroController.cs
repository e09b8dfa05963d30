/*
 * Runs a missile attack. The missile starts at initMissilPosition, flies to a point a margin short
 * of the target's "centerAnimation" child, then returns in a straight line to
 * returnPositionShield. When the return finishes, the iconStat object is shown if it is set and
 * inactive.
 */
using UnityEngine;

public class TweenHimashiroController : TweenAnimationController {

    [SerializeField]
    private Transform initMissilPosition;

    [SerializeField]
    private Transform returnPositionShield;

    private Transform iconStat;
    
    void Start()
    {
        OnStart();
    }
    void Update()
    {
        OnUpdate();
    }
    #region override Functions
    protected override void SetNextPosition()
    {
        if (moveableUnit.IsExhibitionUnit() || targetUnit == null)
            return;
        
        if (movementGo)
        {
            // Searches the current target's children by name on every frame, so the aim point
            // follows the target's animation.
            Vector3 positionPoint = MomoUtil.GetChildTransformResursive(moveableUnit.GetTargetUnit().gameObject, "centerAnimation").position;
            destPosition = new Vector3(positionPoint.x - maringDistance * moveableUnit.direction, positionPoint.y, positionPoint.z);
            targetMoving.transform.position = Vector3.Lerp(initPositionAnimation, destPosition, timeAnimation);
        }
        else
        {
            // The return ends at the shield transform's current position.
            targetMoving.transform.position = Vector3.Lerp(initPositionMovementReturn, returnPositionShield.position, timeAnimation);
        }
    }

    protected override void AnimationCompleteEvent()
    {
        base.AnimationCompleteEvent();

        if (iconStat != null && !iconStat.gameObject.activeSelf)
        {
            iconStat.gameObject.SetActive(true);
        }
    }
    #endregion

    private void InitMissilPosition()
    {
        targetMoving.transform.position = initMissilPosition.position;
    }


    protected override void MovementGo()
    {
        if (moveableUnit.IsExhibitionUnit() || targetUnit == null)
            return;
        
        InitMissilPosition();
        OnMovementGo();
    }
}
