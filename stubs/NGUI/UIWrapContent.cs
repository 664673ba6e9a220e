// Stand-in for NGUI: UIWrapContent. Written from the game's callers; lays its children out one
// itemSize apart along the scroll view's movement and, as the view moves, carries the child
// that falls too far behind to the other end, calling onInitializeItem for each child placed.
using System.Collections.Generic;
using UnityEngine;

public class UIWrapContent : MonoBehaviour
{
	// go = the child, wrapIndex = its place among the children, realIndex = its cell along the
	// movement (cell 0 at the origin, may be negative)
	public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

	public int itemSize = 100;
	// Cells allowed when minIndex != maxIndex
	public int minIndex = 0;
	public int maxIndex = 0;
	public OnInitializeItem onInitializeItem;

	UIScrollView mScroll;
	UIPanel mPanel;
	List<Transform> mChildren = new List<Transform>();

	protected virtual void Start()
	{
		SortBasedOnScrollMovement();
		WrapContent(true);
		if (mPanel != null) mPanel.onClipMove += OnMove;
	}

	protected virtual void OnDestroy()
	{
		if (mPanel != null) mPanel.onClipMove -= OnMove;
	}

	void OnMove(UIPanel panel)
	{
		WrapContent(false);
	}

	bool horizontal
	{
		get { return mScroll == null || mScroll.movement != UIScrollView.Movement.Vertical; }
	}

	// Puts the children (in child order) one itemSize apart: rightwards, or downwards when vertical
	public void SortBasedOnScrollMovement()
	{
		mScroll = NGUITools.FindInParents<UIScrollView>(gameObject);
		mPanel = mScroll != null ? mScroll.panel : NGUITools.FindInParents<UIPanel>(gameObject);
		mChildren.Clear();
		Transform t = transform;
		for (int i = 0; i < t.childCount; i++) mChildren.Add(t.GetChild(i));
		for (int i = 0; i < mChildren.Count; i++)
		{
			Transform c = mChildren[i];
			float z = c.localPosition.z;
			c.localPosition = horizontal ? new Vector3(i * itemSize, 0f, z) : new Vector3(0f, -i * itemSize, z);
		}
	}

	// Carries children more than half the row's length from the view's centre to the other end
	public void WrapContent()
	{
		WrapContent(false);
	}

	void WrapContent(bool initAll)
	{
		if (mChildren.Count == 0 || itemSize <= 0) return;
		float extents = itemSize * mChildren.Count * 0.5f;
		Vector3 center = Vector3.zero;
		if (mPanel != null)
		{
			Vector4 clip = mPanel.finalClipRegion;
			center = NGUIMath.LocalToLocal(mPanel.transform, transform, new Vector3(clip.x, clip.y, 0f));
		}
		for (int i = 0; i < mChildren.Count; i++)
		{
			Transform c = mChildren[i];
			if (c == null) continue;
			Vector3 p = c.localPosition;
			float along = horizontal ? p.x : -p.y;
			float mid = horizontal ? center.x : -center.y;
			float moved = along;
			while (moved - mid > extents) moved -= extents * 2f;
			while (moved - mid < -extents) moved += extents * 2f;
			int real = Mathf.RoundToInt(moved / itemSize);
			bool allowed = (minIndex == maxIndex) || (minIndex <= real && real <= maxIndex);
			if (moved != along && allowed)
			{
				c.localPosition = horizontal ? new Vector3(moved, p.y, p.z) : new Vector3(p.x, -moved, p.z);
				UpdateItem(c, i);
			}
			else if (initAll)
			{
				UpdateItem(c, i);
			}
		}
	}

	void UpdateItem(Transform item, int index)
	{
		if (onInitializeItem == null) return;
		Vector3 p = item.localPosition;
		int real = horizontal ? Mathf.RoundToInt(p.x / itemSize) : Mathf.RoundToInt(-p.y / itemSize);
		onInitializeItem(item.gameObject, index, real);
	}
}
