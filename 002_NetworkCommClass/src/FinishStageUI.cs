/*
 * Puts the given text into the assigned finish label.
 */
using UnityEngine;

using Gardeto.Data;

public class FinishStageUI : MonoBehaviour {
    public  UILabel     label;

	public void SetLabelFinish(string text)
	{
		label.text = text;
	}
}
