/*
 * Full-screen click catcher for skill-animation pauses. Its collider is sized to the screen in
 * pixels. A click starts each tagged CinematicSkill animation that has no CinematicController, and
 * completes the cinematic dialog on the rest.
 */
using UnityEngine;

public class PauseAnimationPanelController : MonoBehaviour {

	// Use this for initialization
	void Start () {
		BoxCollider2D size = gameObject.GetComponent<BoxCollider2D> ();
		size.size = new Vector2 (Screen.width, Screen.height);
	}

	void OnClick () {
		GameObject[] animations = GameObject.FindGameObjectsWithTag ("CinematicSkill");

		for (int i = 0; i < animations.Length; i++) {
			if(animations[i].GetComponent<CinematicController>() == null && animations[i].GetComponent<SkillAnimationController>() != null)
			{
                animations[i].GetComponent<SkillAnimationController>().StartAnimation();
			}else if(animations[i].GetComponent<CinematicDialogController>() != null)
			{
				animations[i].GetComponent<CinematicDialogController>().AnimationComplete();
			}
		}
	}
}
