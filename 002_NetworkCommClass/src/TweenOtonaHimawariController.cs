/*
 * Moves a unit level toward its target and back along a jump arc. MovementReturn builds the arc
 * and puts the unit on its start before the base return begins. SetNextPosition then either lerps
 * forward or samples the arc by elapsed fraction. Both steps do nothing for exhibition units or
 * when there is no target.
 */
using UnityEngine;

public class TweenOtonaHimawariController : TweenAnimationController
{
    [Header("Jump Settings")]
    [SerializeField] float heightReturnJump = 1f;

    Vector3[] pathReturn;
    float percetangePath_;
    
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

    protected override void SetNextPosition()
    {
        if (moveableUnit.IsExhibitionUnit() || targetUnit == null)
        {
            return;
        }
        if (movementGo)
        {
            destPosition = new Vector3(targetUnit.GetPosition().x - maringDistance * moveableUnit.direction, initPositionAnimation.y, initPositionAnimation.z);
            targetMoving.transform.position = Vector3.Lerp(initPositionAnimation, destPosition, timeAnimation);
        }
        else
        {
            // Fraction of the scaled return time elapsed; e.g. timeAnimation 0.5,
            // timeTotalAnimation 2, scaleTime 0.5 gives 0.5, the arc's raised midpoint, and
            // anything 1 or above is held at the start position.
            percetangePath_ = timeAnimation / (timeTotalAnimation * scaleTime);
            if (percetangePath_ < 1f)
            {
                iTween.PutOnPath(targetMoving, pathReturn, percetangePath_);
            }
            else
            {
                iTween.PutOnPath(targetMoving, pathReturn, 1f);
            }
        }
    }
    protected override void MovementReturn()
    {
        if (moveableUnit.IsExhibitionUnit() || targetUnit == null)
        {
            return;
        }
        percetangePath_ = 0f;
        // Three points: where the unit is now, the halfway point lifted by heightReturnJump, and
        // the starting position.
        pathReturn = new Vector3[] { 
            targetMoving.transform.position,
            Vector3.Lerp(targetMoving.transform.position, initPositionAnimation, 0.5f) + (Vector3.up * heightReturnJump),
            initPositionAnimation
        };
        iTween.PutOnPath(targetMoving, pathReturn, 0f);
        OnMovementReturn();
    }
}
