/*
 * Plays the attached Animation forward to show a panel and in reverse to hide it, then deactivates
 * or destroys the object depending on bDestroy.
 */
using UnityEngine;

[RequireComponent(typeof(Animation))]
public class PanelAnimationHelper : MonoBehaviour {

	public bool bDestroy = false;
	public bool bAutoStartAnimation = false;

	public void ShowPanel(){
		if( this.animation == null){
			return;
		}
		this.gameObject.SetActive( true);
		ActiveAnimation.Play(this.animation, AnimationOrTween.Direction.Forward);
	}
	
	public void HidePanel(){
		if( this.animation == null){
			return;
		}
		ActiveAnimation.Play(this.animation, AnimationOrTween.Direction.Reverse);
		// The delay equals the clip length, so the object is disabled only after the reverse play
		// has finished.
		Invoke ("InvokeDisable", this.animation.clip.length);
	}

	void InvokeDisable()
	{
		if (bDestroy) {
						Destroy (this.gameObject);
				} else {
						this.gameObject.SetActive( false);
				}
	}

	void OnEnable()
	{
		if (bAutoStartAnimation) {
			ShowPanel();		
		}
	}
}
