// Stand-in for NGUI: UIDragScrollView. Written from the game's callers; a drag on its object
// drags the scroll view (found up the parents when not set).
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;

	bool mDragged = false;

	protected virtual void Start()
	{
		if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
	}

	protected virtual void OnDrag(Vector2 delta)
	{
		if (scrollView == null || !enabled || !NGUITools.GetActive(gameObject)) return;
		mDragged = true;
		scrollView.Drag(delta);
	}

	// Releasing after a drag centres a child when the scroll view has a UICenterOnChild, else
	// puts the content back within the view when the scroll view asks
	protected virtual void OnPress(bool isPressed)
	{
		bool dragged = mDragged;
		mDragged = false;
		if (isPressed || !dragged || scrollView == null || !enabled) return;
		if (scrollView.centerOnChild != null) scrollView.centerOnChild.Recenter();
		else if (scrollView.restrictWithinPanel) scrollView.RestrictWithinBounds(false);
	}
}
