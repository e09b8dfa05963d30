/*
 * Shows an integer in a label, and forwards each button click to OnClickAction_ when one is set.
 */
using UnityEngine;
using System;

public class DisplayBase : MonoBehaviour {
	public Action OnClickAction_;
	
	[SerializeField]
	protected UILabel valueLabel_;
	
	protected int value_;

	// Use this for initialization
	void Start () {
	
	}
	
	public virtual void SetValue(int value){
		value_ = value;
		valueLabel_.text = "" + value_;
	}
	
	/// ボタン用のコールバック
	public void OnClick(){
		if( OnClickAction_ != null )
			OnClickAction_();
	}
}
