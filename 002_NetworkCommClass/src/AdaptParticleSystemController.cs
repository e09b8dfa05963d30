/*
 * Stretches the particle system on this object across the width reported by BackgroundManager and
 * places it at the top, bottom, middle, left or right of the stage, as positionParticle selects.
 * Start finds the particle system, the manager and the main camera, and stops before any scaling
 * if one of them is missing. It then scales, sets the emission rate and positions the object once.
 * Update keeps TOP and BOTTOM emitters at the camera's vertical extent whenever the orthographic
 * size changes. The width is read only in Start, so the background has to be built before this
 * Start runs, or the width reads as 0.
 */
using UnityEngine;

public class AdaptParticleSystemController : MonoBehaviour 
{
    private enum PositionParticleSystem
    {
        TOP,
        BOTTOM,
        MIDDLE,
        LEFT,
        RIGHT,
    }

	/// <summary>
	/// Selects both the anchor and the rotation applied in SetPositionParticleSystem; Update
	/// re-anchors only TOP and BOTTOM when the zoom changes.
	/// </summary>
	[SerializeField] private PositionParticleSystem positionParticle;

    private ParticleSystem effectParticleSystem;
    private BackgroundManager backgroundMng;
    private float sizeBackground;
    /// <summary>
    /// Last orthographic size seen, so Update reacts only when the camera zoom actually changes.
    /// </summary>
    private float sizeCamera;
    private Camera mainCamera;

    // Use this for initialization
    private void Start () 
    {
        effectParticleSystem = gameObject.GetComponent<ParticleSystem>();
        backgroundMng = FindObjectOfType(typeof(BackgroundManager)) as BackgroundManager;
        mainCamera = GameObject.FindGameObjectWithTag("MainCamera").camera;
        if (effectParticleSystem == null || backgroundMng == null || mainCamera == null) return;
        sizeCamera = mainCamera.orthographicSize;
        sizeBackground = backgroundMng.GetBackgroundWidthSize();
        gameObject.transform.localScale =  new Vector3(sizeBackground, 1, 1);
        // Emission scales in steps of 10 world units of width: a width of 47.3 gives
        // RoundToInt(4.73) = 5, so the rate is multiplied by 5, while any width under 5 rounds to
        // 0 and stops emission.
        effectParticleSystem.emissionRate *= Mathf.RoundToInt((sizeBackground / 10));

        SetPositionParticleSystem(this.gameObject);
    }

    private void Update()
    {
        if (mainCamera.orthographicSize != sizeCamera)
        {
            sizeCamera = mainCamera.orthographicSize;
            if (positionParticle == PositionParticleSystem.TOP)
            {
                gameObject.transform.position = new Vector3(gameObject.transform.position.x, mainCamera.orthographicSize, gameObject.transform.position.z);
            }
            else if (positionParticle == PositionParticleSystem.BOTTOM)
            {
                gameObject.transform.position = new Vector3(gameObject.transform.position.x, -(mainCamera.orthographicSize), gameObject.transform.position.z);
            }
        }
    }

    /// <summary>
    /// TOP and BOTTOM sit at plus or minus the orthographic size, centered at half the width, and
    /// are rotated 90 degrees about X in opposite directions; LEFT and RIGHT sit at y 0, at x 0 and
    /// x width. The rotation goes to this component's own object, while the position goes to the
    /// argument.
    /// </summary>
    private void SetPositionParticleSystem(GameObject particleSystem)
    {
        Vector3 newPositionParticleSystem = Vector3.zero;
        switch (positionParticle)
        {
        case PositionParticleSystem.BOTTOM:
        {
            gameObject.transform.rotation = Quaternion.Euler(-90, 0, 0);
            newPositionParticleSystem.y = -mainCamera.orthographicSize;
            newPositionParticleSystem.x = sizeBackground * 0.5f;
        }
            break;
        case PositionParticleSystem.MIDDLE:
        {
            newPositionParticleSystem.y = 0;
            newPositionParticleSystem.x = sizeBackground * 0.5f;
        }
            break;
        case PositionParticleSystem.TOP:
        {
            gameObject.transform.rotation = Quaternion.Euler(90, 0, 0);
            newPositionParticleSystem.y =  mainCamera.orthographicSize;
            newPositionParticleSystem.x = sizeBackground * 0.5f;
        }
            break;
        case PositionParticleSystem.LEFT:
        {
            gameObject.transform.rotation = Quaternion.Euler(0, 90, 90);
            newPositionParticleSystem.x = 0;
            newPositionParticleSystem.y = 0;
        }
            break;
        case PositionParticleSystem.RIGHT:
        {
            gameObject.transform.rotation = Quaternion.Euler(0, -90, 90);
            newPositionParticleSystem.x = sizeBackground;
            newPositionParticleSystem.y = 0;
        }
            break;
        }

        // Depth is fixed at 1 for every anchor.
        newPositionParticleSystem.z = 1;
        particleSystem.transform.position = newPositionParticleSystem;
    }
}
