/*
 * Curve attack whose outgoing path is a three-point curve built from the unit's current position,
 * handed to the base curve controller's start and update.
 */
using UnityEngine;

public class TweenShinchanUchuuController : TweenCurveAttackController
{
    // Use this for initialization
    void Start()
    {
        OnStartTweenCurve();
    }

    // Update is called once per frame
    void Update()
    {
        OnUpdateTweenCurve();
    }
    protected override void CreatePathMovementGo()
    {
        // Start point, a midpoint half the attack length forward and half the curve height up, and
        // an end point the full length forward at world y 2; e.g. start x 0, lenghtAttack 4,
        // direction -1 gives mid x -2, end x -4.
        pathMovement = new Vector3[] {
            targetMoving.transform.position,
            new Vector3(targetMoving.transform.position.x + lenghtAttack * 0.5f * moveableUnit.direction, targetMoving.transform.position.y + heightCurve * 0.5f, targetMoving.transform.position.z),
            new Vector3(targetMoving.transform.position.x + lenghtAttack * moveableUnit.direction, 2f, targetMoving.transform.position.z)
        };
    }
}
