/*
 * Replays the assigned sprite animation from its first frame forever, waiting a random number of
 * seconds between min_interval and max_interval before each play.
 */
using System;
using System.Collections;
using UnityEngine;

public class AutoSpriteAnimationInterval : MonoBehaviour
{
	private void Start()
	{
		// With no animation assigned, the loop never starts.
		if (this.targetAni != null)
		{
			base.StartCoroutine("IntervalPlay");
		}
	}

	private IEnumerator IntervalPlay()
	{
		for (;;)
		{
			yield return new WaitForSeconds(UnityEngine.Random.Range(this.min_interval, this.max_interval));
			this.targetAni.gameObject.SetActive(true);
			this.targetAni.ResetToBeginning();
			this.targetAni.Play();
		}
	}

	public UISpriteAnimation targetAni;

	public float min_interval = 1f;

	public float max_interval = 2f;
}
