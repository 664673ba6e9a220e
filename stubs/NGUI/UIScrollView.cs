// Stand-in for NGUI: UIScrollView. Written from the game's callers; holds its settings and
// moves its content by moving its transform against its panel's clip offset (the clip area
// stays in place on screen). Scroll bars follow the position and set it.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement
	{
		Horizontal,
		Vertical,
		Unrestricted,
		Custom,
	}

	public enum DragEffect
	{
		None,
		Momentum,
		MomentumAndSpring,
	}

	public enum ShowCondition
	{
		Always,
		OnlyIfNeeded,
		WhenDragging,
	}

	public Movement movement = Movement.Horizontal;
	public DragEffect dragEffect = DragEffect.MomentumAndSpring;
	public bool restrictWithinPanel = true;
	public bool disableDragIfFits = false;
	public float momentumAmount = 35f;
	public float scrollWheelFactor = 0.25f;
	public ShowCondition showScrollBars = ShowCondition.OnlyIfNeeded;
	// Used with Movement.Custom: how far x and y follow a drag
	public Vector2 customMovement = new Vector2(1f, 0f);
	// The content point that ResetPosition puts on the same point of the view
	public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
	// Recentres the content after a drag, when set
	public UICenterOnChild centerOnChild;

	UIPanel mPanel;
	UIScrollBar mHorizontal;
	UIScrollBar mVertical;
	bool mIgnoreCallbacks = false;

	public UIPanel panel
	{
		get
		{
			if (mPanel == null) mPanel = GetComponent<UIPanel>();
			return mPanel;
		}
	}

	public UIScrollBar horizontalScrollBar
	{
		get { return mHorizontal; }
		set { mHorizontal = Bind(mHorizontal, value); }
	}

	public UIScrollBar verticalScrollBar
	{
		get { return mVertical; }
		set { mVertical = Bind(mVertical, value); }
	}

	// A bar's change moves the view
	UIScrollBar Bind(UIScrollBar old, UIScrollBar bar)
	{
		if (old != null) EventDelegate.Remove(old.onChange, OnScrollBar);
		if (bar != null) EventDelegate.Add(bar.onChange, OnScrollBar);
		return bar;
	}

	void OnScrollBar()
	{
		if (mIgnoreCallbacks) return;
		UpdatePosition();
	}

	bool canMoveHorizontally
	{
		get
		{
			return movement == Movement.Horizontal || movement == Movement.Unrestricted
				|| (movement == Movement.Custom && customMovement.x != 0f);
		}
	}

	bool canMoveVertically
	{
		get
		{
			return movement == Movement.Vertical || movement == Movement.Unrestricted
				|| (movement == Movement.Custom && customMovement.y != 0f);
		}
	}

	//---------------------------------------------------------------
	// Content and view
	//---------------------------------------------------------------
	// Content bounds in the panel's space; false when there is no widget
	bool GetBounds(out Vector3 min, out Vector3 max)
	{
		return NGUIMath.CalculateRelativeWidgetBounds(transform, transform, false, out min, out max);
	}

	// Shown area in the panel's space: centre and size
	void GetView(out Vector2 center, out Vector2 size)
	{
		Vector4 r = panel != null ? panel.finalClipRegion : Vector4.zero;
		center = new Vector2(r.x, r.y);
		size = new Vector2(r.z, r.w);
	}

	// Moves the content by this much (the clip area moves the other way in the panel's space)
	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition = transform.localPosition + new Vector3(relative.x, relative.y, 0f);
		if (panel != null)
		{
			Vector2 co = panel.clipOffset;
			panel.clipOffset = new Vector2(co.x - relative.x, co.y - relative.y);
		}
		UpdateScrollbars();
	}

	// Puts the view over the content: x 0 = content's left edge at the view's left, 1 = right
	// edges together; y 0 = top edges together, 1 = bottom edges together. Only along the
	// movement's axes.
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		Vector3 min, max;
		if (!GetBounds(out min, out max)) return;
		Vector2 center, size;
		GetView(out center, out size);
		Vector3 move = Vector3.zero;
		if (canMoveHorizontally)
		{
			float from = min.x + size.x * 0.5f;
			float to = max.x - size.x * 0.5f;
			move.x = center.x - Mathf.Lerp(from, to, x);
		}
		if (canMoveVertically)
		{
			float from = max.y - size.y * 0.5f;
			float to = min.y + size.y * 0.5f;
			move.y = center.y - Mathf.Lerp(from, to, y);
		}
		if (move.x == 0f && move.y == 0f)
		{
			if (updateScrollbars) UpdateScrollbars();
			return;
		}
		transform.localPosition = transform.localPosition + move;
		if (panel != null)
		{
			Vector2 co = panel.clipOffset;
			panel.clipOffset = new Vector2(co.x - move.x, co.y - move.y);
		}
		if (updateScrollbars) UpdateScrollbars();
	}

	// Puts the content's pivot point on the view's pivot point
	public void ResetPosition()
	{
		Vector2 po = NGUIMath.GetPivotOffset(contentPivot);
		SetDragAmount(po.x, 1f - po.y, true);
	}

	// Puts the view where the scroll bars say
	public void UpdatePosition()
	{
		float x = mHorizontal != null ? mHorizontal.value : 0f;
		float y = mVertical != null ? mVertical.value : 0f;
		SetDragAmount(x, y, false);
	}

	// Sets the scroll bars from the view's place over the content
	public void UpdateScrollbars()
	{
		if (mHorizontal == null && mVertical == null) return;
		Vector3 min, max;
		if (!GetBounds(out min, out max)) return;
		Vector2 center, size;
		GetView(out center, out size);
		mIgnoreCallbacks = true;
		try
		{
			if (mHorizontal != null)
			{
				float range = (max.x - min.x) - size.x;
				mHorizontal.barSize = (max.x - min.x) > 0f ? Mathf.Clamp01(size.x / (max.x - min.x)) : 1f;
				mHorizontal.value = range > 0f ? ((center.x - size.x * 0.5f) - min.x) / range : 0f;
			}
			if (mVertical != null)
			{
				float range = (max.y - min.y) - size.y;
				mVertical.barSize = (max.y - min.y) > 0f ? Mathf.Clamp01(size.y / (max.y - min.y)) : 1f;
				mVertical.value = range > 0f ? (max.y - (center.y + size.y * 0.5f)) / range : 0f;
			}
		}
		finally
		{
			mIgnoreCallbacks = false;
		}
	}

	// Moves the content back so no empty space shows past its ends (content smaller than the
	// view goes to the view's top or left). True when it moved.
	public bool RestrictWithinBounds(bool instant)
	{
		Vector3 min, max;
		if (!GetBounds(out min, out max)) return false;
		Vector2 center, size;
		GetView(out center, out size);
		Vector3 move = Vector3.zero;
		if (canMoveHorizontally)
		{
			float left = center.x - size.x * 0.5f;
			float right = center.x + size.x * 0.5f;
			if (max.x - min.x <= size.x || min.x > left) move.x = left - min.x;
			else if (max.x < right) move.x = right - max.x;
		}
		if (canMoveVertically)
		{
			float bottom = center.y - size.y * 0.5f;
			float top = center.y + size.y * 0.5f;
			if (max.y - min.y <= size.y || max.y < top) move.y = top - max.y;
			else if (min.y > bottom) move.y = bottom - min.y;
		}
		if (move.x == 0f && move.y == 0f) return false;
		MoveRelative(move);
		return true;
	}

	// Whether the content fits the view along the movement
	public bool shouldMove
	{
		get
		{
			Vector3 min, max;
			if (!GetBounds(out min, out max)) return false;
			Vector2 center, size;
			GetView(out center, out size);
			if (canMoveHorizontally && max.x - min.x > size.x) return true;
			if (canMoveVertically && max.y - min.y > size.y) return true;
			return false;
		}
	}

	// A drag of this much, along the movement only
	public void Drag(Vector2 delta)
	{
		if (!enabled || !gameObject.activeInHierarchy) return;
		if (disableDragIfFits && !shouldMove) return;
		Vector3 move = Vector3.zero;
		if (movement == Movement.Custom)
		{
			move.x = delta.x * customMovement.x;
			move.y = delta.y * customMovement.y;
		}
		else
		{
			if (canMoveHorizontally) move.x = delta.x;
			if (canMoveVertically) move.y = delta.y;
		}
		MoveRelative(move);
	}
}
