/*
 * Moves a unit with the base forward step and places its hit effect just ahead of it when the hit
 * is shown.
 */
using UnityEngine;

public class TweenSnoumanController : TweenAnimationController
{
    [SerializeField] GameObject hit_effect;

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
        OnSetNextPositionForward();
    }
    protected override void ShowHitEffect()
    {
        // Offset is 2 units along the facing direction and 0.4 up from the moving object, e.g.
        // direction -1 puts it 2 units to the left.
        hit_effect.transform.position = targetMoving.transform.position + new Vector3(2f * moveableUnit.direction, 0.4f, 0f);
    }
}
