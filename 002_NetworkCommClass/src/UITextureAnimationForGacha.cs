/*
 * Flip-book animation for a UITexture. Start shows the first frame and begins playback when
 * bAutoStart is set, and Update advances one frame each time more than a second has passed. At the
 * end it loops back, disables the object or holds the last frame, depending on bLoop and
 * bFinishThenDisable.
 */
using UnityEngine;

public class UITextureAnimationForGacha : MonoBehaviour {
	
	public Texture[] textureList_;
	private float curTime_;
    private float animationIntervalTime_ = 1f;
	private int animationIndex_;
	private UITexture uiTexture_;
	public bool bLoop;
	public bool bAutoStart = true;
	public bool bFinishThenDisable;
	private bool bStart;

	void Start () {
		// textureList_ must have at least one frame.
		uiTexture_ = GetComponent<UITexture>();
		uiTexture_.mainTexture = textureList_[animationIndex_];
		if( bAutoStart)
			StartAnimation();
	}
	
	// Update is called once per frame
	void Update () {
		if( !bStart)
			return;
		
		curTime_ += Time.deltaTime;
		// With three frames, for example, the index steps 0, 1, 2, and reaching 3 triggers the end
		// handling.
		if( curTime_ > animationIntervalTime_)
		{
			curTime_ = 0;
			animationIndex_ ++;
			if( animationIndex_ >= textureList_.Length)
			{
				if( bLoop)
				{
					animationIndex_ = 0;
					uiTexture_.mainTexture = textureList_[animationIndex_];
				}
				else if( bFinishThenDisable)
				{
					gameObject.SetActive(false);
				}
			}
			else
			{
				uiTexture_.mainTexture = textureList_[animationIndex_];
			}
		}
	}
	
	public void StartAnimation()
	{
		bStart = true;
		curTime_ = 0;
		animationIndex_ = 0;
	}

}
