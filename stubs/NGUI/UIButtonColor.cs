// NGUI replacement: UIButtonColor, a control's state (normal, hover, pressed, disabled); nothing is tinted (replacement).
using UnityEngine;

public class UIButtonColor : UIWidgetContainer
{
	public enum State
	{
		Normal,
		Hover,
		Pressed,
		Disabled,
	}

	public GameObject tweenTarget;

	[SerializeField] protected State mState = State.Normal;

	public State state
	{
		get { return mState; }
		set { SetState(value, false); }
	}

	public virtual void SetState(State state, bool instant)
	{
		mState = state;
	}

	protected GameObject target { get { return tweenTarget != null ? tweenTarget : gameObject; } }
}
