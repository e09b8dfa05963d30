/*
 * Sets the text of its label through SetLabel.
 */
using UnityEngine;

public class StageFinishUI : MonoBehaviour {
	public UILabel label;
	
	public void SetLabel(string text)
	{
		label.text = text;	
	}
}
