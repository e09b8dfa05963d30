using UnityEngine;

/// <summary>
/// Shows a target object once the sprite animation has stopped playing.
/// </summary>
public class NewIconAnimationHelper : MonoBehaviour
{
	/// <summary>
	/// アニメーション終了後に表示するオブジェクト
	/// </summary>
	public GameObject animationFinishThenActiveObject;

	/// <summary>
	/// スプライトアニメーション
	/// </summary>
	public UISpriteAnimation spriteAnimation;

	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
		// Checked every frame, so the object is also shown if the animation was never started.
		if( !spriteAnimation.isPlaying )
		{
			animationFinishThenActiveObject.SetActive( true );
		}
	}
}
