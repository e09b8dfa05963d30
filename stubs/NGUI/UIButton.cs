// NGUI replacement: UIButton, a clickable control: OnClick (sent as a message) runs its onClick list while enabled; each state shows its sprite name (replacement).
using System.Collections.Generic;
using UnityEngine;

public class UIButton : UIButtonColor
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	[SerializeField] private string mNormalSprite = "";
	public string hoverSprite = "";
	public string pressedSprite = "";
	public string disabledSprite = "";

	// Enabled when the component is on and its collider (if it has one) is on.
	public bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider col = GetComponent<Collider>();
			if (col != null) return col.enabled;
			Collider2D col2 = GetComponent<Collider2D>();
			if (col2 != null) return col2.enabled;
			return mState != State.Disabled;
		}
		set
		{
			Collider col = GetComponent<Collider>();
			if (col != null) col.enabled = value;
			Collider2D col2 = GetComponent<Collider2D>();
			if (col2 != null) col2.enabled = value;
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}

	public string normalSprite
	{
		get { return mNormalSprite; }
		set
		{
			mNormalSprite = value;
			if (mState == State.Normal) ShowSprite(value);
		}
	}

	public override void SetState(State state, bool instant)
	{
		base.SetState(state, instant);
		switch (state)
		{
			case State.Normal: ShowSprite(mNormalSprite); break;
			case State.Hover: ShowSprite(string.IsNullOrEmpty(hoverSprite) ? mNormalSprite : hoverSprite); break;
			case State.Pressed: ShowSprite(string.IsNullOrEmpty(pressedSprite) ? mNormalSprite : pressedSprite); break;
			case State.Disabled: ShowSprite(string.IsNullOrEmpty(disabledSprite) ? mNormalSprite : disabledSprite); break;
		}
	}

	private void ShowSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return;
		UISprite sprite = target.GetComponent<UISprite>();
		if (sprite != null) sprite.spriteName = name;
	}

	// Called by SendMessage("OnClick"), as a tap would.
	protected virtual void OnClick()
	{
		if (current != null || !isEnabled) return;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = null; }
	}
}
