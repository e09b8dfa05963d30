/*
 * Draws a beam from the unit to its target. At launch and every update, the beam is rotated toward
 * the target's current position, its middle segment is stretched in x to cover the distance, and
 * the hit effect is moved onto the target. There is no return movement: MovementReturn only halts
 * updates. StopAnimation restores the moving object's local scale.
 */
using UnityEngine;

public class TweenUchuuRoboController : TweenAnimationController
{
    [SerializeField] [Header("References")] GameObject middleEffectGameObject;
    [SerializeField] GameObject hitEffectGameObject;

    [SerializeField] [Header("Effect Settings")] float sizeSprite;

    private float angle;
    private float tempDistance;
    private float tempScale;

    // Use this for initialization
    void Start()
    {
        OnStart();
    }

    // Update is called once per frame
    void Update()
    {
        OnUpdate();
    }

    private void SetInitRotation()
    {
        destPosition = targetUnit.GetPosition();
        CalculateAngle();
    }

    protected override void MovementGo()
    {
        if (moveableUnit.IsExhibitionUnit() || targetUnit == null)
        {
            return;
        }
        SetInitRotation();
        middleEffectGameObject.transform.localScale = Vector3.one;
        OnMovementGo();
    }
    protected override void MovementReturn()
    {
        // Ending the update here leaves the beam where it is instead of running a return phase.
        startUpdate = false;
    }
    /// <summary>
    /// Vector3.Angle is unsigned (0–180); rangers measure from right, others from left, and the
    /// result is applied as -angle around z, e.g. a ranger aiming at a target up-right at 45° gets
    /// z rotation -45.
    /// </summary>
    void CalculateAngle()
    {
        if (moveableUnit.isRanger())
        {
            angle = Vector3.Angle(destPosition - targetMoving.transform.position, Vector3.right);
        }
        else
        {
            angle = Vector3.Angle(destPosition - targetMoving.transform.position, Vector3.left);
        }
        targetMoving.transform.rotation = Quaternion.Euler(0, 0, -angle);
    }
    protected override void SetNextPosition()
    {
        // A target cleared mid-beam leaves the last destination in place.
        if (moveableUnit.GetTargetUnit() != null)
            destPosition = moveableUnit.GetTargetUnit().GetPosition();
        CalculateAngle();
        tempDistance = Vector3.Distance(targetMoving.transform.position, destPosition);
        tempScale = tempDistance / sizeSprite;
        // Grows from scale 1 toward distance / sizeSprite, e.g. distance 8 and sizeSprite 2 give
        // 4, reaching 2.5 when timeAnimation is 0.5.
        middleEffectGameObject.transform.localScale = new Vector3(Mathf.Lerp(1f, tempScale, timeAnimation), 1f, 1f);
        hitEffectGameObject.transform.position = destPosition;
    }
    public override void StopAnimation()
    {
        OnStopAnimation();
        targetMoving.transform.localScale = initlocalScale;
    }
}
