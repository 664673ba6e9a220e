// Stand-in for NGUI: UIScrollBar. Written from the game's callers; holds its value (0..1) and
// runs onChange when the value changes. Draws nothing.
using System.Collections.Generic;
using UnityEngine;

public class UIScrollBar : MonoBehaviour
{
	public enum FillDirection
	{
		LeftToRight,
		RightToLeft,
		BottomToTop,
		TopToBottom,
	}

	// The bar running its onChange
	public static UIScrollBar current;

	public UIWidget backgroundWidget;
	public UIWidget foregroundWidget;
	public FillDirection fillDirection = FillDirection.TopToBottom;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	float mValue = 0f;
	float mSize = 1f;

	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (mValue == v) return;
			mValue = v;
			UIScrollBar before = current;
			current = this;
			try
			{
				EventDelegate.Execute(onChange);
			}
			finally
			{
				current = before;
			}
		}
	}

	// Shown part of the content, 0..1
	public float barSize
	{
		get { return mSize; }
		set { mSize = Mathf.Clamp01(value); }
	}

	// Redraws the bar from its value; there is nothing to draw
	public void ForceUpdate()
	{
	}
}
