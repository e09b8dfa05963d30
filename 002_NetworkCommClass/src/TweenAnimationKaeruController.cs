/*
 * Runs a tongue attack by stretching targetMoving's x scale. The scale starts at minScaleSize and
 * grows toward the distance between the units divided by sizeSpriteTongue. For the return, iTween
 * shrinks it back linearly instead of using the base timer, so the return phase never fires
 * AnimationCompleteEvent. The hit effect is placed at the x of the target's "centerAnimation"
 * child.
 */
using UnityEngine;
using System.Collections;

public class TweenAnimationKaeruController : TweenAnimationController {

    [SerializeField]
    private float minScaleSize;

    [SerializeField]
    private float sizeSpriteTongue;

    [SerializeField]
    private GameObject effect;

    private float distance;
    private float scaleValue;
    private float positionHit_x;

    void Start()
    {
        OnStart();
    }
    void Update()
    {
        // OnUpdate uses moveableUnit without checking it, so updating waits until it is assigned.
        if (moveableUnit == null)
            return;
        
        OnUpdate();
    }

    /// <summary>
    /// Only the tween's duration is set here. startUpdate and the timer are left untouched, so
    /// OnUpdate stays idle during the shrink.
    /// </summary>
    private void DecreaseSize()
    {
        timeTotalAnimation = numFramesReturn * (1 / framesPerSecondAttack);

        Hashtable hash = new Hashtable();
        hash.Add("scale", new Vector3(minScaleSize, 1, 1));
        hash.Add("time", timeTotalAnimation);
        hash.Add("easetype", "linear");

        iTween.ScaleTo(targetMoving, hash);
    }

    protected override void ShowHitEffect()
    {
        positionHit_x = MomoUtil.GetChildTransformResursive(targetUnit.gameObject, "centerAnimation").position.x;
        effect.transform.position = new Vector3(positionHit_x, targetMoving.transform.position.y, targetMoving.transform.position.z);
    }

    protected override void MovementGo()
    {
        if (moveableUnit.IsExhibitionUnit() || targetUnit == null)
            return;

        targetMoving.transform.localScale = new Vector3(minScaleSize, 1, 1);

        distance = Vector3.Distance(targetUnit.GetPosition(), moveableUnit.GetPosition());
        // Example: units 3 apart with sizeSpriteTongue 0.5 give a target x scale of 6.
        scaleValue = distance / sizeSpriteTongue;

        // Replaces the scale captured in OnStart, so the stretch starts narrow and StopAnimation
        // puts the tongue back at its narrow width.
        initlocalScale = targetMoving.transform.localScale;
        OnMovementGo();
    }

    protected override void MovementReturn()
    {
        DecreaseSize();
    }
    protected override void SetNextPosition()
    {
        if (moveableUnit.IsExhibitionUnit() || targetUnit == null)
            return;

        // Recomputed every frame so the tongue keeps reaching the target as the units move.
        distance = Vector3.Distance(targetUnit.GetPosition(), moveableUnit.GetPosition());
        scaleValue = distance / sizeSpriteTongue;
        targetMoving.transform.localScale = Vector3.Lerp(initlocalScale, new Vector3(scaleValue, targetMoving.transform.localScale.y, targetMoving.transform.localScale.z), timeAnimation);
    }

    public override void StopAnimation()
    {
        OnStopAnimation();

        // Cancels a shrink that is still running before the scale is restored.
        iTween.Stop(gameObject);
        targetMoving.transform.localScale = initlocalScale;
    }
}
