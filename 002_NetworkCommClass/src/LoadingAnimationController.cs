/*
 * Cycles a loading label through its initial text followed by a growing row of dots, with
 * ChangeText rescheduling itself through Invoke after each tick.
 */
using UnityEngine;

public class LoadingAnimationController : MonoBehaviour {

	[SerializeField]
	private UILabel loadingLabel;
	[SerializeField]
	private int numDots;
	[SerializeField]
	private float speedTextAnimation;
	[SerializeField]
	private string initialText;
	private int indexText;

	void Awake()
	{
		indexText = 0;
	}

	void Start()
	{
		loadingLabel.text = initialText;
		this.Invoke( "ChangeText", speedTextAnimation );
	}


	void ChangeText()
	{
		// With numDots set to 3, the label shows the text, then one, two and three dots, then
		// resets.
		if( indexText > numDots )
		{
			loadingLabel.text = initialText;
			indexText = 0;
		}else if( indexText  > 0)
		{
			loadingLabel.text += ".";
		}
		indexText++;
		this.Invoke( "ChangeText", speedTextAnimation );
	}
}
