/*
 * Drives an orthographic camera by touch: one finger pans, and two fingers pinch to zoom around
 * their midpoint while also panning. The view is always pushed back inside world limits given by
 * InitCamera, which clamps X only, or by InitCameraMapStage, which clamps X and Y. Update does
 * nothing until initialisation has run. After that, stopForceMovement_ picks the mode: when true,
 * touches are read; when false, the camera drifts along the last drag vector and touches are
 * ignored. The Focus methods set that flag false and start iTween tweens, and FocusComplete sets
 * it back to true and runs the stored callback. A particle camera, if assigned, is made to match
 * the main camera's size and position.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{ 
	/// <summary>
	/// This is a viewport height fraction. Side-scrolling cameras keep the world Y found at 25% of
	/// the screen height fixed while zooming.
	/// </summary>
	private const float LOWERPOSITIONRATE = 0.25f;
	
    //Camera
    [SerializeField]
    private Camera targetCamera_;
    [SerializeField]
    private Camera particleCamera_;
    [SerializeField]
    private bool mapStageCamera_;
    
    //params for limits
    private float limitMinX_;
    private float limitMaxX_;
    private float limitMinY_;
    private float limitMaxY_;
    
    /// <summary>
    /// The max size is computed in InitMaxZoomSize from the world limits. Zoom clamps
    /// orthographicSize between the serialized minimum, which defaults to 2, and this value.
    /// </summary>
    private float cameraZoomSizeMax_;
    [SerializeField]
    private float cameraZoomSizeMin_ = 2;
    
    //params for touch
    private Vector3 dragVector = Vector3.zero;
    /// <summary>
    /// When false, Update neither reads input nor applies drift.
    /// </summary>
    public bool allowMovement_ = true;
    private Vector3 oldPosition_;
    private float cameraWidth_;
    private float cameraHeight_;
    private float alignWorldPosY_;
    /// <summary>
    /// Zero in previousTouchDistance_ means no previous pinch distance exists yet. ZoomCameraTouch
    /// skips zooming while it is zero.
    /// </summary>
    private float initTouchDistance,previousTouchDistance_;
    
    //params
    public bool stopForceMovement_ = false;
    /// <summary>
    /// Update returns early until InitGeneralCameraParams sets this. bSettingComplete, set at the
    /// end of both Init methods, separately gates the clamping in CenterCameraInPlayer.
    /// </summary>
    private bool bCameraSettingComplete = false;
	
    
    
    //for focus
    private float dragAmount = 0;
    [SerializeField]
    private float dragAccelerationAmount = 10.0f;
    [SerializeField]
    private bool bDragDeceleration;
    
    //params for focus
    private float oldCameraSize = 5.0f;
    
    //params for focus Moves in stage
    public delegate void OnFocusMoveCallback();
    /// <summary>
    /// This holds only one callback, so a new Focus call replaces a callback that has not fired
    /// yet.
    /// </summary>
    private OnFocusMoveCallback focusMoveCallback;
    
    ////////////////////////////////////////////////////////
    // 初期化処理
    ////////////////////////////////////////////////////////
    private bool bSettingComplete = false;
    
    /// <summary>
    /// This sets horizontal limits only. The Y limits keep their default of 0, which matters
    /// because InitMaxZoomSize reads them only when mapStageCamera_ is true.
    /// </summary>
    public void InitCamera(float minX, float maxX)
    {
        limitMinX_ = minX;
        limitMaxX_ = maxX;
        
        InitGeneralCameraParams();
        
        bSettingComplete = true;
    }
    
    /// <summary>
    /// The Y limits must be stored before InitGeneralCameraParams, because InitMaxZoomSize compares
    /// the X and Y spans.
    /// </summary>
    public void InitCameraMapStage(float minX, float maxX, float minY, float maxY)
    {
        limitMinY_ = minY;
        limitMaxY_ = maxY;
        limitMinX_ = minX;
        limitMaxX_ = maxX;
        
        InitGeneralCameraParams();
        AdjustSizeAreaMapStage();
        
        bSettingComplete = true;
    }
    
    /*maximos de las posibles coordenadas para el Camera*/
    private void InitMaxZoomSize()
    {
        // At size 1 the viewport measures one size unit, so the limit span divided by that
        // measurement gives the size at which the view exactly fills the span. For example, a 16:9
        // view is about 3.56 units wide at size 1, so an X span of 20 gives a max size of about
        // 5.6.
        float originalCameraSize = targetCamera_.orthographicSize;
        targetCamera_.orthographicSize = 1;
        float defaultDefaultWith = 0;
        if (mapStageCamera_)
        {
            // The narrower world axis is used, so at maximum zoom the view fills that axis and
            // never shows area beyond it.
            if (Mathf.Abs(limitMaxX_ - limitMinX_) < Mathf.Abs(limitMaxY_ - limitMinY_))
            {
                defaultDefaultWith = Mathf.Abs (targetCamera_.ViewportToWorldPoint(new Vector3(1, 0, 0)).x - targetCamera_.ViewportToWorldPoint(new Vector3(0, 0, 0)).x); 
                cameraZoomSizeMax_ = Mathf.Abs(limitMaxX_ - limitMinX_) / defaultDefaultWith;            
            } 
            else 
            {
                defaultDefaultWith = Mathf.Abs (targetCamera_.ViewportToWorldPoint(new Vector3(0, 1, 0)).y - targetCamera_.ViewportToWorldPoint(new Vector3(0, 0, 0)).y); 
                cameraZoomSizeMax_ = Mathf.Abs(limitMaxY_ - limitMinY_) / defaultDefaultWith;            
            }            
        } 
        else
        {
            defaultDefaultWith = Mathf.Abs (targetCamera_.ViewportToWorldPoint(new Vector3(1, 0, 0)).x - targetCamera_.ViewportToWorldPoint(new Vector3(0, 0, 0)).x); 
            cameraZoomSizeMax_ = Mathf.Abs(limitMaxX_ - limitMinX_) / defaultDefaultWith;
        } 
        
        // The original size is restored so that measuring has no visible effect.
        targetCamera_.orthographicSize = originalCameraSize;
    }

    private void InitGeneralCameraParams()
    {
        InitMaxZoomSize();
        
        // These widths are cached for converting touch deltas into world movement. Zoom refreshes
        // them whenever the size changes.
        cameraWidth_ = Mathf.Abs (targetCamera_.ViewportToWorldPoint(new Vector3(1, 0, 0)).x - targetCamera_.ViewportToWorldPoint(new Vector3(0, 0, 0)).x); 
        cameraHeight_ = Mathf.Abs (targetCamera_.ViewportToWorldPoint(new Vector3(0, 1, 0)).y - targetCamera_.ViewportToWorldPoint(new Vector3(0, 0, 0)).y); 
        // The initial world Y of the 25% line becomes the anchor that Zoom restores for cameras
        // that are not map-stage cameras.
        alignWorldPosY_ = targetCamera_.ViewportToWorldPoint(new Vector3 (0, LOWERPOSITIONRATE, 0)).y;        
        // The camera centre moves to limitMinX_, and AdjustSizeArea then pushes it right until the
        // left edge sits on the limit.
        targetCamera_.transform.position = new Vector3 (limitMinX_, targetCamera_.transform.position.y, targetCamera_.transform.position.z);   
        
        AdjustSizeArea();
        UpdateParticleCamera ();
        
        bCameraSettingComplete = true;
    }
    
    
    /*actualizamos una tick de update*/
    void Update()
    {
        if(!bCameraSettingComplete)
            return;
        
        if(allowMovement_)
        {
            if(stopForceMovement_)
            {
                InputUpdate();
            }
            else
            {
                // 強制的に移動。この時にだけ移動のアクションに入れない。
                targetCamera_.transform.position += dragVector * Time.deltaTime * dragAmount * dragAccelerationAmount;
                // Clamping after each drift step keeps the momentum from carrying the view past
                // the limits. This is also what keeps the view in bounds while a FocusStageAll
                // tween changes the size.
                AdjustSizeArea();
                
                if (mapStageCamera_)
                    AdjustSizeAreaMapStage();
                    
                //Decelerate当たる部分
                if(bDragDeceleration){
                    // The decay rate is 5 minus the drag length clamped to between 1 and 5. A
                    // length of 1 or less decays at 4 per second, so dragAmount 1 reaches 0 after
                    // 0.25 s. A length of 5 or more gives a rate of 0.
                    dragAmount -= Time.deltaTime * (5.0f - Mathf.Clamp(dragVector.magnitude, 1.0f, 5.0f));
                    if(dragAmount < 0){
                        dragAmount = 0;
                    }
                }         
            }          
        }
    }
    
    Vector3 MiddlePointZoom(Touch[] touches)
    {
        return targetCamera_.ScreenToWorldPoint((touches[0].position + touches[1].position) * 0.5f);
    }
    
    /*actualizar estado de touches*/
    bool InputUpdate()
    {
        bool touchesBool = false;
        
        Vector3 nextPosition = targetCamera_.transform.position;
        
        Touch[] touches = Input.touches;
        if(Input.touchCount > 0)
        {
            if(Input.touchCount > 1)
            {
                // When either finger has just touched down, the pinch centre is recorded and the
                // distance reset, so the first Moved frame only sets the baseline and does not
                // zoom.
                if (touches[0].phase == TouchPhase.Began || touches[1].phase == TouchPhase.Began)
                {
                    Vector2 centerPos = Vector2.Lerp(touches[0].position, touches[1].position, 0.5f);
                    oldPosition_ = centerPos;
                    previousTouchDistance_ = 0;
                }
                else if(touches[0].phase == TouchPhase.Moved || touches[1].phase == TouchPhase.Moved)
                {
                    // The current distance is measured before ZoomCameraTouch, which compares it
                    // with the previous one. It is then stored as the previous distance for the
                    // next frame.
                    initTouchDistance = Vector2.Distance(touches[0].position, touches[1].position);
                    ZoomCameraTouch(touches);
                    previousTouchDistance_ = initTouchDistance;
                }
            }
            else if (touches[0].phase == TouchPhase.Began)
            {
                // Recording the touch-down point makes the first Moved frame pan by the distance
                // from here.
                oldPosition_ = touches[0].position;
            }
            else if (touches[0].phase == TouchPhase.Moved && touches[0].phase != TouchPhase.Stationary)
            {
                /*nos movemos de origen*/
                MoveCameraTouch(touches[0].position);
                oldPosition_ = touches[0].position;
            }
            
            touchesBool = true;
        }
        
        if (touchesBool)
        {
            // nextPosition was captured before any movement this frame, so this difference is
            // exactly how far input moved the camera during this frame.
            dragVector = targetCamera_.transform.position - nextPosition;
            
            // Movements shorter than 0.1 world units are dropped so that a small final twitch
            // leaves no drift.
            if(dragVector.magnitude < 0.1f)
            {
                dragVector = Vector3.zero;
            }
            
            if(!mapStageCamera_)
                dragVector.y = 0;
            
            // Every frame with touches resets drift strength to full, so deceleration starts only
            // after touches stop.
            dragAmount = 1.0f;
        }
        
        return touchesBool;
    }
    
    void ZoomCameraTouch(Touch[] touches)
    {
        Vector2 centerPos = Vector2.Lerp(touches[0].position, touches[1].position, 0.5f);
        if(previousTouchDistance_ != 0)
        {
            // The previous distance minus the current one, scaled to a 1080-pixel screen height
            // and multiplied by frame time, gives the zoom step. For example, fingers spreading
            // from 400 to 420 px on a 1080 px screen at dt 0.016 gives -0.32, and Zoom receives
            // +0.32, which shrinks the size so the view zooms in.
            float touchDelthaAmount = (previousTouchDistance_ - initTouchDistance) * 1080/ Screen.height * Time.deltaTime;
            Zoom(MiddlePointZoom(touches), -touchDelthaAmount);
        }
        MoveCameraTouch(centerPos);
        oldPosition_ = centerPos;
        
        if(touches[0].phase == TouchPhase.Ended || touches[1].phase == TouchPhase.Ended)
        {
            previousTouchDistance_ = 0;
        }
    }
    
    void MoveCameraTouch(Vector2 touchPosition)
    {         
        // Touch deltas are fractions of the screen. For example, 108 px on a 1080 px wide screen
        // gives 0.1, which moves the camera by 0.1 of the view width.
        float movedeltha = (touchPosition.x - oldPosition_.x) / Screen.width;
        
        if(mapStageCamera_)
        {
            float movedeltha_y = (touchPosition.y - oldPosition_.y) / Screen.height;
            MoveMapStage(movedeltha, movedeltha_y);
        }
        else
        {
            MoveHorizon(movedeltha);
        }
    }
    
    /*buscamos el nuevo zoom a aplicar*/
    void Zoom(Vector3 zoomTowards, float zoomDeltha)
    {
        //make limit -----------------------------------------
        //low
        if(targetCamera_.orthographicSize <= cameraZoomSizeMin_ && zoomDeltha > 0)
        {
            return ;            
        }
        
        // The camera moves toward the zoom point by delta divided by the current size. For
        // example, at size 5 with delta 0.5 it moves 10% of the way there and the size becomes
        // 4.5, so the point under the fingers stays roughly in place.
        float resultScale = 1.0f / targetCamera_.orthographicSize * zoomDeltha;
        
        targetCamera_.transform.position += (zoomTowards - targetCamera_.transform.position) * resultScale;
        targetCamera_.orthographicSize -= zoomDeltha;
        targetCamera_.orthographicSize = Mathf.Clamp(targetCamera_.orthographicSize, cameraZoomSizeMin_, cameraZoomSizeMax_);
        AdjustSizeArea();
        
        if (!mapStageCamera_) 
        {
            // This shifts the camera vertically so the 25% line returns to alignWorldPosY_,
            // keeping the horizon steady while zooming.
            float diffSea = alignWorldPosY_ - targetCamera_.ViewportToWorldPoint(new Vector3 (0, LOWERPOSITIONRATE, 0)).y;
            targetCamera_.transform.position += Vector3.up * diffSea;            
        }
        
        cameraWidth_ = Mathf.Abs (targetCamera_.ViewportToWorldPoint(new Vector3(1, 0, 0)).x - targetCamera_.ViewportToWorldPoint(new Vector3(0, 0, 0)).x);        
        
        if (mapStageCamera_)
        {
            AdjustSizeAreaMapStage();            
            cameraHeight_ = Mathf.Abs (targetCamera_.ViewportToWorldPoint(new Vector3(0, 1, 0)).y - targetCamera_.ViewportToWorldPoint(new Vector3(0, 0, 0)).y);     
        }    
        
        UpdateParticleCamera ();        
    }
    
    //Movimiento lateral
    void MoveHorizon(float movedeltha)
    {
        // Moving left for a positive delta means content follows the finger: dragging right moves
        // the camera left.
        targetCamera_.transform.position += Vector3.left * cameraWidth_ * movedeltha;
        AdjustSizeArea();        
        UpdateParticleCamera();
    }
    
    void MoveMapStage(float moveX, float moveY)
    {
        targetCamera_.transform.position += Vector3.left * cameraWidth_ * moveX;
        targetCamera_.transform.position += Vector3.down * cameraHeight_ * moveY;
        AdjustSizeArea();
        AdjustSizeAreaMapStage();
    }
    
    void AdjustSizeArea()
    {
        float leftX = targetCamera_.ViewportToWorldPoint(new Vector3(0, 0, 0)).x;
        // The left-edge push runs first and the right-edge push second, so if the view is wider
        // than the span, the right edge ends on limitMaxX_ and the left edge extends past
        // limitMinX_.
        if(leftX < limitMinX_)
        {
            targetCamera_.transform.position += Vector3.right * (limitMinX_ - leftX);
        }	        
        leftX = targetCamera_.ViewportToWorldPoint(new Vector3(1, 0, 0)).x;
        if(leftX > limitMaxX_)
        {
            targetCamera_.transform.position += Vector3.left * (leftX - limitMaxX_);
        }
    }
    
    void AdjustSizeAreaMapStage()
    {
        // This matches the horizontal clamp: bottom first, then top, so for an oversized view the
        // top edge wins.
        float leftY = targetCamera_.ViewportToWorldPoint(new Vector3(0, 0, 0)).y;
        if(leftY < limitMinY_)
        {	
            targetCamera_.transform.position += Vector3.up * (limitMinY_ - leftY);
        }
        leftY = targetCamera_.ViewportToWorldPoint(new Vector3(0, 1, 0)).y;
        if(leftY > limitMaxY_)
        {	
            targetCamera_.transform.position += Vector3.down * (leftY - limitMaxY_);
        }
    }
    
    //ajustamos la camara de particulas en función del zoom out, asumo que la camara de particulas es secundaria
    void UpdateParticleCamera()
    {
        if (particleCamera_ != null)
        {
            // Copying size and position lines up the particle camera's output with the main view.
            particleCamera_.orthographicSize = targetCamera_.orthographicSize;
            particleCamera_.transform.position = targetCamera_.transform.position;
        }
    }
    
    //-------------------
    // public
    //-------------------
    public void FocusTowerLeft(OnFocusMoveCallback callback = null)
    {
        Vector3 pos = targetCamera_.transform.position;        
        float cameraWidth = Mathf.Abs (targetCamera_.ViewportToWorldPoint(new Vector3(1, 0, 0)).x - targetCamera_.ViewportToWorldPoint(new Vector3(0, 0, 0)).x); 
        // Placing the centre half a view width inside limitMinX_ puts the view's left edge on the
        // left limit.
        pos.x = limitMinX_ + cameraWidth * 0.5f;        
        
        float moveSpeed = 0.5f;
        // The tween ignores time scale and calls FocusComplete on this object when done. Setting
        // stopForceMovement_ to false blocks touch input for the whole tween.
        iTween.MoveTo(targetCamera_.gameObject, iTween.Hash("position", pos, "time", moveSpeed,       "ignoretimescale", true, "oncompletetarget", gameObject, "oncomplete", "FocusComplete"));
        
        // コールバック登録
        focusMoveCallback = callback;
        // 停止していた処理の再開.
        stopForceMovement_ = false;
    }
    
    public void FocusTowerRight(OnFocusMoveCallback callback = null)
    {
        Vector3 pos = targetCamera_.transform.position;        
        float cameraWidth = Mathf.Abs (targetCamera_.ViewportToWorldPoint(new Vector3(1, 0, 0)).x - targetCamera_.ViewportToWorldPoint(new Vector3(0, 0, 0)).x); 
        // Mirrors FocusTowerLeft: the right edge of the view ends on limitMaxX_.
        pos.x = limitMaxX_ - cameraWidth * 0.5f;        
        
        float moveSpeed = 0.5f;
        iTween.MoveTo(targetCamera_.gameObject, iTween.Hash("position", pos, "time", moveSpeed,       "ignoretimescale", true, "oncompletetarget", gameObject, "oncomplete", "FocusComplete"));
        
        // コールバック登録
        focusMoveCallback = callback;
        // 停止していた処理の再開.
        stopForceMovement_ = false;
    }
    
    public void FocusStageAll(OnFocusMoveCallback callback = null)
    {
        // コールバック登録
        focusMoveCallback = callback;
        
        // The current size is saved so FocusStageAllRevert can tween back to it. Calling
        // FocusStageAll twice in a row overwrites it with the already zoomed-out size.
        oldCameraSize = targetCamera_.orthographicSize;
        // 停止していた処理の再開.
        stopForceMovement_ = false;
        
        iTween.ValueTo(targetCamera_.gameObject, iTween.Hash("from", targetCamera_.orthographicSize, "to", cameraZoomSizeMax_, "time", 0.3f, "ignoretimescale", true, "oncompletetarget", gameObject, "oncomplete", "FocusComplete", "onupdate", "OnZoomOutUpdate", "onupdatetarget", gameObject));
        
        // This clamp uses the size at call time. While the tween runs, the drift branch of Update
        // clamps again on every frame.
        AdjustSizeArea();
        
    }
    
    public void FocusStageAllRevert(OnFocusMoveCallback callback = null)
    {
        // コールバック登録
        focusMoveCallback = callback;
        // 停止していた処理の再開.
        stopForceMovement_ = false;
        
        // The tween returns to the size FocusStageAll saved, or to the initial value of 5.0 if
        // FocusStageAll never ran.
        iTween.ValueTo(targetCamera_.gameObject, iTween.Hash("from", targetCamera_.orthographicSize, "to", oldCameraSize, "time", 0.3f, "ignoretimescale", true, "oncompletetarget", gameObject, "oncomplete", "FocusComplete", "onupdate", "OnZoomOutUpdate", "onupdatetarget", gameObject));
        
        AdjustSizeArea();
    }
    
    private void OnZoomOutUpdate(float value)
    {
        targetCamera_.orthographicSize = value;
    }

    
    void FocusComplete()
    {
        Debug.Log("focus complete");
        // Touch input resumes before the callback runs, so the callback may start another focus,
        // which sets the flag false again.
        stopForceMovement_ = true;
        
        if(focusMoveCallback != null)
        {
            focusMoveCallback();
        }
    }
    
    /*centrar cámara en base al centro*/
    public void CenterCameraInPlayer(Vector3 positionPlayer)
    {
        // The camera's own Z is kept so the camera stays at its depth.
        targetCamera_.transform.position = new Vector3(positionPlayer.x, positionPlayer.y, targetCamera_.transform.position.z);

        // Before an Init method has run, the limits are still zero, so clamping is skipped.
        if (bSettingComplete)
        {
            AdjustSizeArea();
            if (mapStageCamera_)
                AdjustSizeAreaMapStage();
        }
    }
}
