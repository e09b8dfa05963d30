/*
 * Shows up to five heart sprites and a label whose meaning changes with the heart count.
 */
using UnityEngine;

public class HeartDisplay : DisplayBase
{
	[SerializeField]private UISprite[] heart_;

    public delegate void OnDecreaseHeartAnimationComplete();
	OnDecreaseHeartAnimationComplete decreaseCallbackFunc_;

	public void SetHeart( int heartCount, int LeftSec)
	{
		// Below five, only the first heartCount hearts show and the label shows LeftSec as
		// minutes:seconds; for example, 125 gives "2:05". At five or more, all hearts show and the
		// label shows the surplus; for example, 7 gives "2". heart_ needs at least five entries.
		if (heartCount < 5) {
						for (int i = 0; i < 5; i++) {
								heart_ [i].gameObject.SetActive (false);
						}
						for (int i = 0; i < heartCount; i++) {

								heart_ [i].gameObject.SetActive (true);

						}

						string str = string.Empty;
						str += LeftSec / 60 + ":" + string.Format("{0:00}", (LeftSec % 60));


						valueLabel_.text = str;

				} else {
						for (int i = 0; i < 5; i++) {
								heart_ [i].gameObject.SetActive (true);
						}
						valueLabel_.text = string.Empty + (heartCount - 5);
				}
	}

	public void DecreaseHeartAnimation( OnDecreaseHeartAnimationComplete _func)
	{
	}

	void InvokeCompleteDecreaseAnimaiton()
	{
		if (decreaseCallbackFunc_ != null) {
						decreaseCallbackFunc_ ();			
				}
	}
}
