/*
 * Each click moves the unit to the next animation by enum index, skipping index 0 and the last
 * name; with 5 names, clicks select 2, 3, 1, 2 and so on.
 */
using UnityEngine;
using System;

public class LoadingTouchUnitController : MonoBehaviour {

	private int animationIndex;

	public AnimationController animationController;

	void Awake () {
		animationIndex = 1;
	}

	void OnClick () {
		if(animationController == null)
		{
			return;
		}

		animationIndex++;
		if (animationIndex >= Enum.GetNames (typeof(AnimationController.AnimationCharacter)).Length - 1) {
			animationIndex = 1;
		}
		animationController.SelectAnimation ((AnimationController.AnimationCharacter)animationIndex);
	}
}
