/*
 * Runs a beam attack by stretching targetMoving's x scale from minScaleSize toward the distance
 * between the units divided by sizeSpriteBeam. MovementReturn only stops updating, so the beam
 * stays at its last length until StopAnimation restores the narrow scale.
 */
using UnityEngine;

public class TweenBouinShinchanController : TweenAnimationController {
    [SerializeField]
    private float minScaleSize;
    [SerializeField]
    private GameObject effect;
    [SerializeField]
    private float sizeSpriteBeam;

    private float distance;
    private float scaleValue;

    void Start()
    {
        OnStart();
    }
    void Update()
    {
        if (moveableUnit == null)
            return;

        OnUpdate();
    }
    protected override void MovementGo()
    {
        if (moveableUnit.IsExhibitionUnit() || targetUnit == null)
            return;
        
        targetMoving.transform.localScale = new Vector3(minScaleSize, 1, 1);

        distance = Vector3.Distance(targetUnit.GetPosition(), moveableUnit.GetPosition());
        // Example: units 4 apart with sizeSpriteBeam 2 give a target x scale of 2.
        scaleValue = distance / sizeSpriteBeam;
        initlocalScale = targetMoving.transform.localScale;
        OnMovementGo();
    }

    protected override void MovementReturn()
    {
        startUpdate = false;
    }
    protected override void SetNextPosition()
    {
        if (moveableUnit.IsExhibitionUnit() || targetUnit == null)
            return;

        distance = Vector3.Distance(targetUnit.GetPosition(), moveableUnit.GetPosition());
        scaleValue = distance / sizeSpriteBeam;
        // Interpolates from the narrow scale toward the current distance ratio, keeping y and z as
        // they are.
        targetMoving.transform.localScale = Vector3.Lerp(initlocalScale, new Vector3(scaleValue, targetMoving.transform.localScale.y, targetMoving.transform.localScale.z), timeAnimation);
    }

    public override void StopAnimation()
    {
        // For exhibition units or when there is no target, nothing is reset, including the scale.
        if (moveableUnit.IsExhibitionUnit() || targetUnit == null)
            return;
        
        OnStopAnimation();

        iTween.Stop(gameObject);
        targetMoving.transform.localScale = initlocalScale;
    }
}
