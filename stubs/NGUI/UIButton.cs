// Stand-in for NGUI: UIButton. Written from the game's callers; a touch tints its target
// widget and swaps its sprite by state, and a click runs onClick when enabled.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public enum State
	{
		Normal,
		Hover,
		Pressed,
		Disabled,
	}

	// The button running its onClick
	public static UIButton current;

	// The object whose widget is tinted (this object when null)
	public GameObject tweenTarget;
	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = Color.grey;
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	Color mDefaultColor;
	bool mHasDefault = false;
	State mState = State.Normal;

	// Colour of the normal state; taken from the target widget until set
	public Color defaultColor
	{
		get
		{
			InitDefault();
			return mDefaultColor;
		}
		set
		{
			mDefaultColor = value;
			mHasDefault = true;
		}
	}

	public State state
	{
		get { return mState; }
		set { SetState(value, false); }
	}

	// Enabled, with its collider (if any) enabled. Setting it enables or disables the collider.
	public bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider col = GetComponent<Collider>();
			return col == null || col.enabled;
		}
		set
		{
			Collider col = GetComponent<Collider>();
			if (col != null) col.enabled = value;
			else enabled = value;
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}

	UIWidget TargetWidget()
	{
		GameObject go = tweenTarget != null ? tweenTarget : gameObject;
		return go.GetComponent<UIWidget>();
	}

	void InitDefault()
	{
		if (mHasDefault) return;
		UIWidget w = TargetWidget();
		mDefaultColor = (w != null) ? w.color : Color.white;
		mHasDefault = true;
	}

	public void SetState(State s, bool instant)
	{
		InitDefault();
		mState = s;
		UpdateColor(instant);
		string sprite = normalSprite;
		if (s == State.Hover && !string.IsNullOrEmpty(hoverSprite)) sprite = hoverSprite;
		else if (s == State.Pressed && !string.IsNullOrEmpty(pressedSprite)) sprite = pressedSprite;
		else if (s == State.Disabled && !string.IsNullOrEmpty(disabledSprite)) sprite = disabledSprite;
		UISprite sp = (tweenTarget != null ? tweenTarget : gameObject).GetComponent<UISprite>();
		if (sp != null && !string.IsNullOrEmpty(sprite)) sp.spriteName = sprite;
	}

	// Gives the target widget the colour of the current state (there is no fade)
	public void UpdateColor(bool instant)
	{
		UIWidget w = TargetWidget();
		if (w == null) return;
		switch (mState)
		{
			case State.Hover: w.color = hover; break;
			case State.Pressed: w.color = pressed; break;
			case State.Disabled: w.color = disabledColor; break;
			default: w.color = defaultColor; break;
		}
	}

	//---------------------------------------------------------------
	// Touch events (sent by UICamera)
	//---------------------------------------------------------------
	protected virtual void OnPress(bool isPressed)
	{
		if (!isEnabled) return;
		SetState(isPressed ? State.Pressed : State.Normal, false);
	}

	protected virtual void OnClick()
	{
		if (current != null || !isEnabled) return;
		current = this;
		try
		{
			EventDelegate.Execute(onClick);
		}
		finally
		{
			current = null;
		}
	}
}
