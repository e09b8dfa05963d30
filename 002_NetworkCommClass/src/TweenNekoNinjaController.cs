/*
 * Moves a unit forward to just short of its target in a straight horizontal line. It returns along
 * a three-point arc, and a trail and jump effect accompany the movement. Start sets up the trail's
 * draw order once after the base start. MovementReturn must build pathReturn before
 * SetNextPosition's return branch samples it. The group attack event is overridden empty, so the
 * base version does not run for this unit.
 */
using UnityEngine;

public class TweenNekoNinjaController : TweenAnimationController
{
    Vector3[] pathReturn;
    float percetangePath_;

    [Header("References")]
    [SerializeField] TrailRenderer trailRender;
    [SerializeField] Transform jumpEffect;
    [SerializeField] Transform jumpEffect_transform;

    [Header("Jump Settings")]
    [SerializeField] float heightReturnJump = 1f;

    // Use this for initialization
    void Start()
    {
        OnStart();
        SetTrailRender();
    }

    // Update is called once per frame
    void Update()
    {
        OnUpdate();
    }

    /// <summary>
    /// Copies the sprite's sorting layer and uses sortingOrder + 2 so the trail draws over the
    /// moving sprite; the trail's GameObject layer is looked up by the same sorting layer name.
    /// </summary>
    void SetTrailRender()
    {
        SpriteRenderer spriteRender_ = targetMoving.GetComponent<SpriteRenderer>();
        trailRender.gameObject.layer = LayerMask.NameToLayer(spriteRender_.sortingLayerName);
        trailRender.renderer.sortingOrder = spriteRender_.sortingOrder + 2;
        trailRender.renderer.sortingLayerName = spriteRender_.sortingLayerName;
    }

    protected override void MovementGo()
    {
        if (moveableUnit.IsExhibitionUnit() || targetUnit == null)
        {
            return;
        }
        jumpEffect.position = jumpEffect_transform.position;
        OnMovementGo();
    }
    protected override void MovementReturn()
    {
        if (moveableUnit.IsExhibitionUnit() || targetUnit == null)
        {
            return;
        }
        // Drop the jump effect just above the take-off point of the return jump.
        jumpEffect.position = targetMoving.transform.position + (Vector3.up * 0.25f);
        percetangePath_ = 0f;
        // Arc from the current position, over a midpoint raised by heightReturnJump, down to the
        // start position; PutOnPath at 0 places the unit on the arc's first point before the
        // return begins.
        pathReturn = new Vector3[] { 
            targetMoving.transform.position,
            Vector3.Lerp(targetMoving.transform.position, initPositionAnimation, 0.5f) + (Vector3.up * heightReturnJump),
            initPositionAnimation
        };
        iTween.PutOnPath(targetMoving, pathReturn, 0f);
        OnMovementReturn();
    }
    protected override void SetNextPosition()
    {
        if (movementGo)
        {
            // y and z are taken from the start position, so the dash stays level; x stops
            // maringDistance short of the target on the facing side.
            destPosition = new Vector3(targetUnit.GetPosition().x - maringDistance * moveableUnit.direction, initPositionAnimation.y, initPositionAnimation.z);
            targetMoving.transform.position = Vector3.Lerp(initPositionAnimation, destPosition, timeAnimation);
        }
        else
        {
            // Progress along the return arc, e.g. timeAnimation 0.3 with timeTotalAnimation 1 and
            // scaleTime 0.6 gives 0.5, the arc's peak; values of 1 or more pin the unit to the end
            // point.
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
    protected override void GroupAttackEvent()
    {
        // jangan ada ShowHitEffect
    }
}
