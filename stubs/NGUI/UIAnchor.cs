// Stand-in for NGUI: UIAnchor. Written from the game's callers; keeps its object on a side of
// the screen (the UIRoot's logical size) or of its container widget.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	public enum Side
	{
		BottomLeft,
		Left,
		TopLeft,
		Top,
		TopRight,
		Right,
		BottomRight,
		Bottom,
		Center,
	}

	public Camera uiCamera = null;
	public GameObject container = null;
	public Side side = Side.Center;
	public bool runOnlyOnce = false;
	// Offset as a fraction of the area's size
	public Vector2 relativeOffset = Vector2.zero;
	// Offset in pixels
	public Vector2 pixelOffset = Vector2.zero;

	bool mDone = false;

	protected virtual void Start()
	{
		UpdatePosition();
	}

	protected virtual void Update()
	{
		if (runOnlyOnce && mDone) return;
		UpdatePosition();
	}

	// Moves the object to its side of the area
	public void UpdatePosition()
	{
		Transform areaT;
		Vector3[] corners = GetAreaCorners(out areaT);
		if (corners == null) return;
		Vector2 f = SideFraction(side);
		float x = Mathf.Lerp(corners[0].x, corners[2].x, f.x + relativeOffset.x) + pixelOffset.x;
		float y = Mathf.Lerp(corners[0].y, corners[2].y, f.y + relativeOffset.y) + pixelOffset.y;
		Vector3 world = NGUIMath.LocalToWorld(areaT, new Vector3(x, y, 0f));
		Vector3 local = NGUIMath.WorldToLocal(transform.parent, world);
		transform.localPosition = new Vector3(local.x, local.y, transform.localPosition.z);
		mDone = true;
	}

	// The container widget's rectangle, else the UIRoot's screen; in that object's space
	Vector3[] GetAreaCorners(out Transform areaT)
	{
		areaT = null;
		if (container != null)
		{
			UIRect rect = container.GetComponent<UIRect>();
			if (rect != null)
			{
				areaT = container.transform;
				return rect.localCorners;
			}
		}
		UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
		if (root == null) return null;
		areaT = root.transform;
		float w = root.manualWidth * 0.5f;
		float h = root.manualHeight * 0.5f;
		return new Vector3[] { new Vector3(-w, -h), new Vector3(-w, h), new Vector3(w, h), new Vector3(w, -h) };
	}

	static Vector2 SideFraction(Side s)
	{
		switch (s)
		{
			case Side.BottomLeft: return new Vector2(0f, 0f);
			case Side.Left: return new Vector2(0f, 0.5f);
			case Side.TopLeft: return new Vector2(0f, 1f);
			case Side.Top: return new Vector2(0.5f, 1f);
			case Side.TopRight: return new Vector2(1f, 1f);
			case Side.Right: return new Vector2(1f, 0.5f);
			case Side.BottomRight: return new Vector2(1f, 0f);
			case Side.Bottom: return new Vector2(0.5f, 0f);
			default: return new Vector2(0.5f, 0.5f);
		}
	}
}
