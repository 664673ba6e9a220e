// Stand-in for NGUI: UIWidget. Written from the game's callers; holds its values (colour,
// depth, size, pivot), draws nothing.
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	protected Color mColor = Color.white;
	protected Pivot mPivot = Pivot.Center;
	protected int mWidth = 100;
	protected int mHeight = 100;
	protected int mDepth = 0;

	// Resize the object's BoxCollider with the widget
	public bool autoResizeBoxCollider = false;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public override float alpha
	{
		get { return mColor.a; }
		set { Color c = mColor; c.a = value; mColor = c; }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public Pivot pivot
	{
		get { return mPivot; }
		set { mPivot = value; }
	}

	// Where the pivot sits in the rectangle (0..1 each way, y up)
	public Vector2 pivotOffset
	{
		get { return NGUIMath.GetPivotOffset(mPivot); }
	}

	public virtual int width
	{
		get { return mWidth; }
		set { SetDimensions(value, mHeight); }
	}

	public virtual int height
	{
		get { return mHeight; }
		set { SetDimensions(mWidth, value); }
	}

	public Vector2 localSize
	{
		get { return new Vector2(mWidth, mHeight); }
	}

	public virtual void SetDimensions(int w, int h)
	{
		mWidth = Mathf.Max(0, w);
		mHeight = Mathf.Max(0, h);
		if (autoResizeBoxCollider) ResizeCollider();
	}

	// Bottom-left, top-left, top-right, bottom-right in the widget's own space
	public override Vector3[] localCorners
	{
		get
		{
			Vector2 po = pivotOffset;
			float x0 = -po.x * mWidth;
			float y0 = -po.y * mHeight;
			float x1 = x0 + mWidth;
			float y1 = y0 + mHeight;
			return new Vector3[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
		}
	}

	// Sets the object's BoxCollider to cover the widget
	public void ResizeCollider()
	{
		BoxCollider box = GetComponent<BoxCollider>();
		if (box == null) return;
		Vector3[] c = localCorners;
		Vector3 size = box.size;
		box.center = new Vector3((c[0].x + c[2].x) * 0.5f, (c[0].y + c[2].y) * 0.5f, box.center.z);
		box.size = new Vector3(mWidth, mHeight, size.z);
	}

	// Sets the size that shows the content one to one; a plain widget has no content
	public virtual void MakePixelPerfect()
	{
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), p.z);
	}

	protected override void OnAnchor(float left, float bottom, float right, float top)
	{
		Vector3 s = transform.localScale;
		float sx = (s.x != 0f) ? s.x : 1f;
		float sy = (s.y != 0f) ? s.y : 1f;
		Vector2 po = pivotOffset;
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Lerp(left, right, po.x), Mathf.Lerp(bottom, top, po.y), p.z);
		SetDimensions(Mathf.RoundToInt((right - left) / sx), Mathf.RoundToInt((top - bottom) / sy));
	}
}
