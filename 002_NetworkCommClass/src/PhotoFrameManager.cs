/*
 * Places photo frames for the player and friends on the stage map and animates the player's frame
 * after a stage advance. Start reads the stage remembered in GlobalSceneDataManager, and
 * CreatePhotoFrames relies on that and on the lists Start creates. It builds the player's photo
 * from Facebook when logged in or from the profile unit otherwise, creates the player's frame and
 * centres the camera on it, then adds friend frames with at most four per stage. If the remembered
 * stage is below the current one, it plays the completed-stage effect, slides the player's frame
 * one stage on with the camera following, and stores the current stage as the new remembered
 * value.
 */
using UnityEngine;
using System.Collections.Generic;

public class PhotoFrameManager : MonoBehaviour {
    /// <summary>
    /// Each photo is copied and point-scaled to 48x48 before becoming a centre-pivoted sprite.
    /// </summary>
    const int PHOTO_SIZE = 48;

    [SerializeField]
    CameraController cameraController_;
    [SerializeField]
    GameObject photoFramePrefab_;
    /// <summary>
    /// 0 means no stage is remembered yet.
    /// </summary>
    int myOldStageId_;
    PhotoFrame myPhotoFrame_;

    List<PhotoFrame> friendPhotoFrameList_;
    /// <summary>
    /// Stage id to the number of friend frames placed there; sets each new frame's offset and order
    /// and enforces the cap.
    /// </summary>
    Dictionary<int, int> friendCountInStage_;

	// Use this for initialization
	void Start () {
        friendPhotoFrameList_ = new List<PhotoFrame>();
        friendCountInStage_ = new Dictionary<int, int>();

        myOldStageId_ = Singleton<GlobalSceneDataManager>.Instance.myOldCurrentStageId;
    }

    public void CreatePhotoFrames()
    {
        Sprite myPhoto = null;
        if (Singleton<FacebookManager>.Instance.IsLogin())
        {
            Texture2D origin_photoTex_2d = Singleton<FacebookManager>.Instance.GetMyFacebookInfo().photo_;

            Texture2D copy = ImageEffecter.CopyTexture(origin_photoTex_2d);
            TextureScale.Point(copy, PHOTO_SIZE, PHOTO_SIZE);

            myPhoto = Sprite.Create(copy, new Rect(0, 0, copy.width, copy.height), new Vector2(0.5f, 0.5f));
        }
        else
        {
            Texture2D photoTex_2d = UnitPhoto.GetProfilePhoto(Singleton<UserInfoManager>.Instance.ProfileUnitId);
            Texture2D origin_photoTex_2d = photoTex_2d as Texture2D;
            
            Texture2D copy = ImageEffecter.CopyTexture(origin_photoTex_2d);
            TextureScale.Point(copy, PHOTO_SIZE, PHOTO_SIZE);
            
            myPhoto = Sprite.Create(copy, new Rect(0, 0, copy.width, copy.height), new Vector2(0.5f, 0.5f));
        }


        // 내 위치 PF 생성하기.
        if (myOldStageId_ == 0)
        {
            // With nothing remembered, the current stage is used and saved, so no advance
            // animation follows.
            myOldStageId_ = Singleton<UserInfoManager>.Instance.CurrentStage;
            myPhotoFrame_ = CreatePhotoFrame(myOldStageId_, myPhoto, true);
            Singleton<GlobalSceneDataManager>.Instance.myOldCurrentStageId = myOldStageId_;
        }
        else
        {
            myPhotoFrame_ = CreatePhotoFrame(myOldStageId_, myPhoto, true);
        }
        // CreatePhotoFrame returns null for a stage outside 1..lastStage_ or a null photo.
        if (myPhotoFrame_ == null)
        {
            CLog.Log("MyPhotoFrame Null", CLog.LEVEL.ERROR);
            return;
        }
        
        cameraController_.CenterCameraInPlayer(myPhotoFrame_.transform.position);
        
        // 친구 위치 PF 생성하기.
        List<FriendInfo> friendList = Singleton<UserInfoManager>.Instance.GetFriendList();
        // Friends past the last stage are skipped before any photo work.
        for (int i = 0; i < friendList.Count; i++)
        {
			if(friendList[i].stageId_ > ScCommValuse.lastStage_)
			    continue;

            Sprite photo = null;
            Texture2D photoTex_2d = (Texture2D)Singleton<UserInfoManager>.Instance.GetFriendPhoto(friendList[i].friendId_);
            Texture2D origin_photoTex_2d = photoTex_2d;
            Texture2D copy = ImageEffecter.CopyTexture(origin_photoTex_2d);
            TextureScale.Point(copy, PHOTO_SIZE, PHOTO_SIZE);
            
            photo = Sprite.Create(copy, new Rect(0, 0, copy.width, copy.height), new Vector2(0.5f, 0.5f));

            PhotoFrame pf = CreatePhotoFrame(friendList[i].stageId_, photo, false);
            
            // Also null when the stage already shows four friends.
            if (pf == null)
            {
                CLog.Log("FriendPhotoFrame Null", CLog.LEVEL.ERROR);
                continue;
            }
            
            friendPhotoFrameList_.Add(pf);
        }

        // Remembered 5 and current 7 slides the frame from stage 5 to 6 only; 7 is then
        // remembered.
        if (myOldStageId_ != 0 && myOldStageId_ < Singleton<UserInfoManager>.Instance.CurrentStage)
        {
            CLog.Log("FiveRocks.TrackEvent : contstage_" + myOldStageId_, CLog.LEVEL.NORMAL);
            FiveRocksUnity.FiveRocks.TrackEvent("contstage", "stage"+ myOldStageId_, 0);

            Singleton<StagesMapManager>.Instance.GetStageMap(myOldStageId_).GetComponent<StageIconController>().PlayCompleteStageEffect();
            MoveToNextStage(myPhotoFrame_, myOldStageId_);
            myOldStageId_ = Singleton<UserInfoManager>.Instance.CurrentStage;
            Singleton<GlobalSceneDataManager>.Instance.myOldCurrentStageId = myOldStageId_;
        }
    }

    PhotoFrame CreatePhotoFrame(int stageId, Sprite photo, bool isMe)
    {
        // Valid stage ids run from 1 to lastStage_ inclusive.
        if (stageId < 1 ||
            ScCommValuse.lastStage_ < stageId ||
           photo == null)
        {
            CLog.Log("Create Photo Frame Failed! stageId : " + stageId + ", isMe : " + isMe, CLog.LEVEL.ERROR);
            return null;
        }

        GameObject pfObj = GameObject.Instantiate(photoFramePrefab_, Vector3.zero, Quaternion.identity) as GameObject;
        PhotoFrame pf = pfObj.GetComponent<PhotoFrame>();
        pf.transform.parent = this.gameObject.transform;

        if (isMe)
        {
            Vector3 stagePos = Singleton<StagesMapManager>.Instance.GetPositionStage(stageId);
            // The player sits 0.35 left of the stage, while friends sit 0.35 right plus 0.1 per
            // friend already there, all 0.75 up at z -1.
            stagePos.x = stagePos.x - 0.35f;
            stagePos.y = stagePos.y + 0.75f;
            stagePos.z = -1f;
            pf.SetData(stageId, stagePos, photo, PhotoFrame.FrameType.PLAYER_FRAME, 0);
        }
        else
        {
            if (false == friendCountInStage_.ContainsKey(stageId))
            {
                friendCountInStage_[stageId] = 0;
            }
            
            // Counts 0 to 3 are placed, so a fifth friend's object is destroyed; the count rises
            // only after a frame is placed.
            if (friendCountInStage_[stageId] >= 4)
            {
                CLog.Log("Over Same Stage : stageId : " + stageId, CLog.LEVEL.NORMAL);
                Destroy(pfObj);
                return null;
            }

            Vector3 stagePos = Singleton<StagesMapManager>.Instance.GetPositionStage(stageId);
            stagePos.x = stagePos.x + 0.35f + friendCountInStage_[stageId] * 0.1f;
            stagePos.y = stagePos.y + 0.75f;
            stagePos.z = -1f;
            pf.SetData(stageId, stagePos, photo, PhotoFrame.FrameType.FRIEND_FRAME, friendCountInStage_[stageId]);
            // Only friend frames get a click handler.
            pf.SetClickCallback(OnClickPhotoFrame);

            friendCountInStage_[stageId]++;
        }

        return pf;
    }

    public void MoveToNextStage(PhotoFrame frame, int nowStage)
    {

        // The path is the world of the next stage; 0 means none, so the frame stays put.
        int wordlNum = Singleton<StagesMapManager>.Instance.SearchWorld(nowStage + 1);
        if (wordlNum == 0)
            return;

        Vector3[] path = iTweenPath.GetPath("world" + wordlNum);

        // Each path point is shifted by the frame's offset from its stage, so the frame moves
        // parallel to the stage path.
        for (int i = 0; i < path.Length; i++)
        {
            Vector3 stagePos = Singleton<StagesMapManager>.Instance.GetPositionStage(nowStage);
            path[i].x = path[i].x + (frame.transform.position.x - stagePos.x);
            path[i].y = path[i].y + (frame.transform.position.y - stagePos.y);
        }

        float nowPosPercent = Singleton<StagesMapManager>.Instance.GetPercentagePath(wordlNum, nowStage);
        float desPosPercent = Singleton<StagesMapManager>.Instance.GetPercentagePath(wordlNum, nowStage + 1);

        // The path runs between the percentages of the current and next stage on that world's
        // path.
        frame.MoveFrame(path, nowPosPercent, desPosPercent, MoveFrameUpdate, MoveFrameComplete);
    }

    void OnClickPhotoFrame(int stageId)
    {
        // The dialog lists every friend on exactly this stage, including those over the four-frame
        // cap.
        FriendListInStageDlg dlg = Singleton<DialogManager>.Instance.AddDialog<FriendListInStageDlg>("FriendListInStageDlg", "Stage " + stageId, null, Dialog.Option.BLACK_MASK);
        List<FriendInfo> friendList = Singleton<UserInfoManager>.Instance.GetFriendList();

        for (int i = 0; i < friendList.Count; i++)
        {
            if (friendList[i].stageId_ == stageId)
            {
                Texture photo = Singleton<UserInfoManager>.Instance.GetFriendPhoto(friendList[i].friendId_);
                dlg.AddFriend(friendList[i], photo);
            }
        }
    }

    void MoveFrameUpdate(PhotoFrame frame)
    {
        // The camera follows only the player's own frame.
        if (frame == myPhotoFrame_)
        {
            cameraController_.CenterCameraInPlayer(frame.transform.position);
        }
    }

    void MoveFrameComplete(PhotoFrame frame)
    {
        if (frame == myPhotoFrame_)
        {
        }
    }
}
