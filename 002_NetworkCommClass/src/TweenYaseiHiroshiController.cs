/*
 * Drops a unit onto its target's position, fires the attack, then jumps back along an arc to its
 * start x/z at its pre-attack height. A shadow follows the unit's x, keeping the offset it had at
 * start. Start records the shadow's position, scale and offset and the body height. StopAnimation
 * puts the shadow back and halts any iTween on the moving object. The group attack event itself
 * triggers the return, so the arc begins as soon as the hit lands.
 */
using UnityEngine;

public class TweenYaseiHiroshiController : TweenAnimationController
{
    private Vector3[] pathReturn;
    private float percetangePath_;
    private Vector3 initShadowPosition;
    private Vector3 initShadowScale;
    private float initLocalXShadowPosition;

    [Header("Jump settings")]
    [SerializeField] float heightReturnJump = 1f;

    [Header("References")]
    [SerializeField] Transform shadow;
    [SerializeField] Transform animationBodyPosition;
    [SerializeField] float maxHeight;

    float initHeightBeforeAttack;

    // Use this for initialization
    void Start()
    {
        OnStart();
        initShadowScale = shadow.transform.localScale;
        initLocalXShadowPosition = shadow.transform.localPosition.x;
        initShadowPosition = shadow.position;
        initHeightBeforeAttack = animationBodyPosition.position.y;
    }

    // Update is called once per frame
    void Update()
    {
        // Without a target or for exhibition units nothing moves, and the shadow is not
        // repositioned either.
        if (moveableUnit.IsExhibitionUnit() || targetUnit == null)
        {
            return;
        }
        OnUpdate();
        // Only x follows; the shadow stays on its own y and z, so it remains on the ground while
        // the body moves up and down.
        shadow.transform.position = new Vector3(targetMoving.transform.position.x + initLocalXShadowPosition, shadow.transform.position.y, shadow.transform.position.z);
    }
    protected override void SetNextPosition()
    {
        if (movementGo)
        {
            // Lands 0.75 below the target's position, directly on its x with no margin.
            destPosition = new Vector3(targetUnit.GetPosition().x, targetUnit.GetPosition().y - 0.75f, targetUnit.GetPosition().z);
            targetMoving.transform.position = Vector3.Lerp(initPositionAnimation, destPosition, timeAnimation);
        }
        else
        {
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
    public override void StopAnimation()
    {
        iTween.Stop(targetMoving);
        OnStopAnimation();
        shadow.position = initShadowPosition;
        shadow.transform.localScale = initShadowScale;        
    }
    protected override void MovementGo()
    {
        if (moveableUnit.IsExhibitionUnit() || targetUnit == null)
        {
            return;
        }
        targetMoving.transform.localPosition = animationBodyPosition.localPosition;
        OnMovementGo();
    }
    protected override void MovementReturn()
    {
        // Unlike MovementGo, this only checks for exhibition units, since the arc needs only the
        // current and recorded positions.
        if (moveableUnit.IsExhibitionUnit())
        {
            return;
        }
        percetangePath_ = 0f;
        // End point uses the body height saved before the attack, so the unit lands back at its
        // original height even though it came down to the target's level.
        Vector3 initYPosition = new Vector3(initPositionAnimation.x, initHeightBeforeAttack, initPositionAnimation.z);
        pathReturn = new Vector3[] { 
            targetMoving.transform.position,
            Vector3.Lerp(targetMoving.transform.position, initYPosition, 0.5f) + (Vector3.up * heightReturnJump),
            initYPosition
        };
        iTween.PutOnPath(targetMoving, pathReturn, 0f);
        OnMovementReturn();
    }

    protected virtual void GroupAttackEvent()
    {
        ShowHitEffect();
        moveableUnit.OnAnimationAttackEvent();
        // Starting the return here means the jump back begins immediately after the attack
        // callback.
        MovementReturn();
    }

    /// <summary>
    /// Re-captures the shadow offset, shadow position and body height that Start recorded, so a
    /// later return and StopAnimation use these values.
    /// </summary>
    void SaveInitHeght()
    {
        initLocalXShadowPosition = shadow.transform.localPosition.x;
        initShadowPosition = shadow.position;
        initHeightBeforeAttack = animationBodyPosition.position.y;

    }
}
