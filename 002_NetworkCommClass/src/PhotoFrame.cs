/*
 * A stage marker holding a photo inside a frame. SetData picks the frame sprite, sorting orders
 * and arrow, and places it. MoveFrame starts a slide along an iTween path that Update advances
 * each frame, calling the update callback at every step and the complete callback once the
 * destination percentage is passed. A click reports the stage id through the click callback only
 * while the camera controller's stopForceMovement_ is true.
 */
using UnityEngine;

public class PhotoFrame : MonoBehaviour {
    public enum FrameType
    {
        PLAYER_FRAME,
        FRIEND_FRAME,
    }
    public delegate void MoveCallback(PhotoFrame frame);
    public delegate void OnClickCallback(int stageId);
    /// <summary>
    /// Each frame uses three consecutive orders from 10 + order*3, and player frames add 100:
    /// friend order 2 gives 16, 17, 18; player order 0 gives 110, 111, 112.
    /// </summary>
    private const int BACK_BASE_ORDER = 10;
    private const int PHOTO_BASE_ORDER = 11;
    private const int FRAME_BASE_ORDER = 12;
    private const int PLAYER_ORDER = 100;

    [SerializeField] SpriteRenderer photoRender_;
    [SerializeField] SpriteRenderer frameRender_;
    [SerializeField] SpriteRenderer backFrameRender_;
    [SerializeField] Sprite[] frameSprites_;

    Vector3[] worldPath_;
    float nowPosPercent_;
    float desPosPercent_;
    private bool bMoveing_ = false;

    MoveCallback moveUpdateCallback_;
    MoveCallback moveCompleteCallback_;
    OnClickCallback onClickCallback_;

    int stageId_;
	
    void Start()
    {

    }

	// Update is called once per frame
	void Update () {
        if (bMoveing_)
        {
            // At 0.025 path fraction per second the whole path takes 40 seconds, so 0.2 to 0.3
            // takes 4.
            nowPosPercent_ += Time.deltaTime * 0.025f;
            if(nowPosPercent_ <= desPosPercent_)
            {
                iTween.PutOnPath(this.gameObject, worldPath_, (nowPosPercent_));
                if (moveUpdateCallback_ != null)
                    moveUpdateCallback_(this);
            }
            else
            {
                // The last placement is the last step at or below the destination, not the
                // destination itself.
                bMoveing_ = false;
                if (moveCompleteCallback_ != null)
                    moveCompleteCallback_(this);
            }
        }
	}

    void OnMouseUpAsButton()
    {
        Debug.Log("PhotoFrame");

        // Looks up the object named "CameraController" on every click.
        CameraController camController = GameObject.Find("CameraController").GetComponent<CameraController>();
        if (!camController.stopForceMovement_ )
        {
            return;
        }

        if (onClickCallback_ != null)
            onClickCallback_(stageId_);
    }
    
    public void SetData(int stageId, Vector3 pos, Sprite photo, FrameType type, int order = 0)
    {
        // Stores the value CheckNumStage returns, not the raw argument.
        stageId_ = Singleton<StagesMapManager>.Instance.CheckNumStage(stageId);
        // The enum value picks the sprite: PLAYER_FRAME uses index 0, FRIEND_FRAME index 1.
        frameRender_.sprite = frameSprites_[(int)type];
        photoRender_.sprite = photo;
        
        int baseOrderInc = 0;
        if (type == FrameType.PLAYER_FRAME)
        {
            baseOrderInc = PLAYER_ORDER;
        }
        
        backFrameRender_.sortingOrder = BACK_BASE_ORDER + order * 3 + baseOrderInc;
        photoRender_.sortingOrder = PHOTO_BASE_ORDER + order * 3 + baseOrderInc;
        frameRender_.sortingOrder = FRAME_BASE_ORDER + order * 3 + baseOrderInc;
        
        transform.position = pos;
        // The prefab needs a child named "arrow".
        Transform tr = transform.FindChild("arrow");

        if (type == FrameType.PLAYER_FRAME)
        {
            // The arrow ends two above the frame renderer: 114 for a player frame at order 0.
            tr.GetComponent<SpriteRenderer>().sortingOrder = backFrameRender_.sortingOrder + 1;
            tr.GetComponent<SpriteRenderer>().sortingOrder = frameRender_.sortingOrder + 2;
            tr.gameObject.SetActive(true);
        }
        else
        {
            tr.gameObject.SetActive(false);
        }
    }

    public void MoveFrame(UnityEngine.Vector3[] path, float nowPosPercent, float desPosPercent, 
        MoveCallback updateCallback = null, MoveCallback completeCallback = null)
    {
        worldPath_ = path;
        nowPosPercent_ = nowPosPercent;
        desPosPercent_ = desPosPercent;

        moveUpdateCallback_ = updateCallback;
        moveCompleteCallback_ = completeCallback;

        bMoveing_ = true;
    }

    public void SetClickCallback(OnClickCallback callback)
    {
        onClickCallback_ = callback;
    }
}
