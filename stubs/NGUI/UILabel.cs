// Stand-in for NGUI: UILabel. Written from the game's callers; holds its values, draws
// nothing. Its size follows the text by a plain estimate (one font size per character).
using System;
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect
	{
		None,
		Shadow,
		Outline,
		Outline8,
	}

	public enum Overflow
	{
		ShrinkContent,
		ClampContent,
		ResizeFreely,
		ResizeHeight,
	}

	protected string mText = "";
	protected int mFontSize = 16;
	protected Overflow mOverflow = Overflow.ShrinkContent;
	protected int mSpacingX = 0;
	protected int mSpacingY = 0;
	protected int mMaxLineCount = 0;

	public UIFont bitmapFont;
	public FontStyle fontStyle = FontStyle.Normal;
	public Effect effectStyle = Effect.None;
	public Color effectColor = Color.black;
	public Vector2 effectDistance = Vector2.one;

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; FitSize(); }
	}

	public int fontSize
	{
		get { return mFontSize; }
		set { mFontSize = Mathf.Max(0, value); FitSize(); }
	}

	public Overflow overflowMethod
	{
		get { return mOverflow; }
		set { mOverflow = value; FitSize(); }
	}

	public int spacingX
	{
		get { return mSpacingX; }
		set { mSpacingX = value; FitSize(); }
	}

	public int spacingY
	{
		get { return mSpacingY; }
		set { mSpacingY = value; FitSize(); }
	}

	// 0 = no limit
	public int maxLineCount
	{
		get { return mMaxLineCount; }
		set { mMaxLineCount = Mathf.Max(0, value); FitSize(); }
	}

	public override void SetDimensions(int w, int h)
	{
		base.SetDimensions(w, h);
		if (mOverflow == Overflow.ResizeHeight) FitHeight();
	}

	// Sets the size that shows the whole text
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		Vector2 s = EstimateSize(0);
		base.SetDimensions(Mathf.CeilToInt(s.x), Mathf.CeilToInt(s.y));
	}

	//---------------------------------------------------------------
	// Plain text measure
	//---------------------------------------------------------------
	void FitSize()
	{
		if (mOverflow == Overflow.ResizeFreely)
		{
			Vector2 s = EstimateSize(0);
			base.SetDimensions(Mathf.CeilToInt(s.x), Mathf.CeilToInt(s.y));
		}
		else if (mOverflow == Overflow.ResizeHeight)
		{
			FitHeight();
		}
	}

	void FitHeight()
	{
		Vector2 s = EstimateSize(mWidth);
		base.SetDimensions(mWidth, Mathf.CeilToInt(s.y));
	}

	// Text size when each character is one font size wide; wraps at maxWidth when above 0
	Vector2 EstimateSize(int maxWidth)
	{
		string[] lines = mText.Split('\n');
		float charW = mFontSize + mSpacingX;
		float widest = 0f;
		int lineCount = 0;
		foreach (string line in lines)
		{
			float w = line.Length * charW;
			int n = 1;
			if (maxWidth > 0 && w > maxWidth && charW > 0f)
			{
				int perLine = Math.Max(1, (int)(maxWidth / charW));
				n = (line.Length + perLine - 1) / perLine;
				w = perLine * charW;
			}
			widest = Mathf.Max(widest, w);
			lineCount += n;
		}
		if (mMaxLineCount > 0) lineCount = Math.Min(lineCount, mMaxLineCount);
		float h = lineCount * mFontSize + Math.Max(0, lineCount - 1) * mSpacingY;
		return new Vector2(widest, h);
	}
}
