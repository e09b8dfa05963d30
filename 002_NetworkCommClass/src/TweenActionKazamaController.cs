/*
 * A curve attack whose return path is its own arc rather than the go path played backwards. The
 * arc peaks half the distance back along the unit's direction, raised by heightCurve.
 */
using UnityEngine;

public class TweenActionKazamaController : TweenCurveAttackController {
    void Start()
    {
        OnStartTweenCurve();
    }

    void Update()
    {
        OnUpdateTweenCurve();
    }

    protected override void CreatePathMovementReturn()
    {
        float distance = Vector3.Distance(targetMoving.transform.position, initPositionAnimation);
        // This overwrites the inspector value, so every later go path built by
        // CreatePathMovementGo also uses 0.5.
        middlePointCurve = 0.5f;
        pathMovement = new Vector3[3];
        pathMovement[0] = targetMoving.transform.position;
        pathMovement[1] = new Vector3(targetMoving.transform.position.x - distance * middlePointCurve * moveableUnit.direction, targetMoving.transform.position.y + heightCurve, targetMoving.transform.position.z);
        pathMovement[2] = initPositionAnimation;
    }
}
