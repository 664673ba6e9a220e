// Stand-in for NGUI: UIPanel. Written from the game's callers; holds its depth, sorting order,
// alpha and clipping values, draws nothing.
using UnityEngine;

public class UIPanel : UIRect
{
	public enum RenderQueue
	{
		Automatic,
		StartAt,
		Explicit,
	}

	public delegate void OnClippingMoved(UIPanel panel);

	protected float mAlpha = 1f;
	protected int mDepth = 0;
	protected int mSortingOrder = 0;
	protected Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
	protected Vector2 mClipOffset = Vector2.zero;

	public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
	public Vector2 clipSoftness = new Vector2(4f, 4f);
	public RenderQueue renderQueue = RenderQueue.Automatic;
	public int startingRenderQueue = 3000;

	// Called when the clip offset changes (the scroll view moves)
	public OnClippingMoved onClipMove;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public int sortingOrder
	{
		get { return mSortingOrder; }
		set { mSortingOrder = value; }
	}

	// Clip rectangle in the panel's space: x, y = centre, z = width, w = height
	public Vector4 baseClipRegion
	{
		get { return mClipRange; }
		set { mClipRange = value; }
	}

	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set
		{
			if (mClipOffset == value) return;
			mClipOffset = value;
			if (onClipMove != null) onClipMove(this);
		}
	}

	// The area the panel shows, in its own space: centre x, y, width, height. Without clipping
	// or anchors it is the screen (the UIRoot's size) around the panel's origin.
	public Vector4 finalClipRegion
	{
		get
		{
			if (!usesClipRange)
			{
				Vector2 s = GetViewSize();
				return new Vector4(mClipOffset.x, mClipOffset.y, s.x, s.y);
			}
			return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w);
		}
	}

	public float width
	{
		get { return GetViewSize().x; }
	}

	public float height
	{
		get { return GetViewSize().y; }
	}

	// A clipping or anchored panel shows its clip rectangle
	bool usesClipRange
	{
		get { return clipping != UIDrawCall.Clipping.None || isAnchored; }
	}

	// Size of the shown area: the clip size, or the screen size without clipping
	public Vector2 GetViewSize()
	{
		if (usesClipRange) return new Vector2(mClipRange.z, mClipRange.w);
		UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
		if (root != null) return new Vector2(root.manualWidth, root.manualHeight);
		return new Vector2(Screen.width, Screen.height);
	}

	// Sets the clip rectangle: x, y is its centre in the panel's space
	public void SetRect(float x, float y, float width, float height)
	{
		mClipRange = new Vector4(x, y, width, height);
	}

	public override Vector3[] localCorners
	{
		get
		{
			Vector4 r = finalClipRegion;
			float x0 = r.x - r.z * 0.5f;
			float y0 = r.y - r.w * 0.5f;
			float x1 = r.x + r.z * 0.5f;
			float y1 = r.y + r.w * 0.5f;
			return new Vector3[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
		}
	}

	// The anchored rectangle becomes the clip rectangle (the panel itself stays in place)
	protected override void OnAnchor(float left, float bottom, float right, float top)
	{
		Vector3 s = transform.localScale;
		float sx = (s.x != 0f) ? s.x : 1f;
		float sy = (s.y != 0f) ? s.y : 1f;
		Vector3 p = transform.localPosition;
		float cx = ((left + right) * 0.5f - p.x) / sx;
		float cy = ((bottom + top) * 0.5f - p.y) / sy;
		mClipRange = new Vector4(cx - mClipOffset.x, cy - mClipOffset.y, (right - left) / sx, (top - bottom) / sy);
	}
}
