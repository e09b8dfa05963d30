/*
 * Hides a set of sprites while a sprite animation plays and shows them again on its last frame or
 * when it stops.
 */
using UnityEngine;

public class SpriteAnimationHelperForAutoHide : MonoBehaviour {

	public UISpriteAnimation nguispriteanimation_;
	public UISprite[] hideSpriteList_;

	// Use this for initialization
	void Start () 
	{
		nguispriteanimation_.Pause();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (nguispriteanimation_.isPlaying) 
		{
			// The first sprite stands in for the whole list, so the list must not be empty. On the
			// last frame the sprites are hidden and then shown again in the same Update.
			if( hideSpriteList_[0].enabled){
				SetHideObject(false);
			}
			if( nguispriteanimation_.IsLastFrame()){
				SetHideObject(true);
			}
		}else{
			if( !hideSpriteList_[0].enabled){
				SetHideObject(true);
			}
		}
	}
	void SetHideObject( bool benable)
	{
		foreach( UISprite _s in hideSpriteList_){
			_s.enabled = benable;
		}
	}
}
