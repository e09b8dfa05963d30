/*
 * Stretches a sprite's x scale from the unit toward its target instead of moving it. MovementGo
 * shrinks the sprite to minScaleSize and records that as the starting scale. Each update then
 * lerps x toward distance / sizeSpriteWater. The group attack event shows the hit at the target's
 * centre child, fires the attack callback and stops further updates. StopAnimation restores the
 * recorded scale.
 */
using UnityEngine;

public class TweenUchuuBrotherController : TweenAnimationController
{
    [SerializeField] float minScaleSize;
    [SerializeField] float sizeSpriteWater;
    [SerializeField] Transform attackPoint;

    private float distance;
    private float scaleValue;
    private float positionHit_x;

    // Use this for initialization
    void Start()
    {
        OnStart();
    }

    // Update is called once per frame
    void Update()
    {
        if (moveableUnit == null)
        {
            return;
        }
        OnUpdate();
    }
    protected override void SetNextPosition()
    {
        if (moveableUnit.IsExhibitionUnit() || targetUnit == null)
        {
            return;
        }
        distance = Vector3.Distance(targetUnit.GetPosition(), moveableUnit.GetPosition());
        // Scale needed for the sprite to span the gap, e.g. distance 6 with sizeSpriteWater 2
        // gives x scale 3; y and z keep their current values.
        scaleValue = distance / sizeSpriteWater;
        targetMoving.transform.localScale = Vector3.Lerp(initlocalScale, new Vector3(scaleValue, targetMoving.transform.localScale.y, targetMoving.transform.localScale.z), timeAnimation);
    }
    protected override void MovementGo()
    {
        if (moveableUnit.IsExhibitionUnit() || targetUnit == null)
        {
            return;
        }
        // Reset to the thin starting width and store it as initlocalScale, which the lerp starts
        // from and StopAnimation restores.
        targetMoving.transform.localScale = new Vector3(minScaleSize, 1f, 1f);
        distance = Vector3.Distance(targetUnit.GetPosition(), moveableUnit.GetPosition());
        scaleValue = distance / sizeSpriteWater;
        initlocalScale = targetMoving.transform.localScale;
        OnMovementGo();
    }
    public override void StopAnimation()
    {
        OnStopAnimation();
        iTween.Stop(gameObject);
        targetMoving.transform.localScale = initlocalScale;
    }
    /// <summary>
    /// Stops the per-frame stretching once the hit lands, leaving the sprite at its reached length.
    /// </summary>
    protected virtual void GroupAttackEvent()
    {
        ShowHitEffect();
        moveableUnit.OnAnimationAttackEvent();
        startUpdate = false;
    }
    protected override void ShowHitEffect()
    {
        // Hit x comes from the target's child transform named "centerAnimation"; y sits 0.25 above
        // the sprite, z matches it.
        positionHit_x = MomoUtil.GetChildTransformResursive(targetUnit.gameObject, "centerAnimation").position.x;
        attackPoint.position = new Vector3(positionHit_x, targetMoving.transform.position.y + 0.25f, targetMoving.transform.position.z);
    }
}
