/*
 * On each enable hides AniObj, shows it after ontime seconds, playing any sprite animation and
 * alpha tween on it, and hides it again after offtime seconds.
 */
using UnityEngine;

public class animation_time_control : MonoBehaviour {

	public GameObject AniObj;
	public float ontime;
	public float offtime;

	void OnEnable()
	{
		AniObj.SetActive(false);
		Invoke ("InvokeGetObj", ontime);
		Invoke ("InvokeDellObj", offtime);
	}

	void InvokeGetObj()
	{
		AniObj.SetActive(true);

		UISpriteAnimation ani = AniObj.GetComponent<UISpriteAnimation>();
		if (ani != null) {
			ani.Play();
		}
		TweenAlpha ta = AniObj.GetComponent<TweenAlpha>();
		if (ta != null) {
			ta.PlayForward();
		}
		
	}

	void InvokeDellObj()
	{
		AniObj.SetActive(false);
	} 
}
