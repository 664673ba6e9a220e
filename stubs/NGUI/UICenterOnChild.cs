// Stand-in for NGUI: UICenterOnChild. Written from the game's callers; moves its scroll view so
// that a child sits at the centre of the view, at once (the spring is instant), then calls
// onCenter and onFinished.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);
	public delegate void OnFinished();

	// Kept for the callers; the move is instant
	public float springStrength = 8f;
	public OnCenterCallback onCenter;
	public OnFinished onFinished;

	UIScrollView mScrollView;
	GameObject mCenteredObject;

	public GameObject centeredObject
	{
		get { return mCenteredObject; }
	}

	// Recentres after each drag of the scroll view, then centres the nearest child now
	protected virtual void Start()
	{
		UIScrollView sv = FindScrollView();
		if (sv != null) sv.centerOnChild = this;
		Recenter();
	}

	// Centres the active child nearest to the view's centre
	public void Recenter()
	{
		UIScrollView sv = FindScrollView();
		if (sv == null || sv.panel == null) return;
		Vector4 clip = sv.panel.finalClipRegion;
		Vector3 center = new Vector3(clip.x, clip.y, 0f);
		Transform best = null;
		float bestDist = float.MaxValue;
		Transform t = transform;
		for (int i = 0; i < t.childCount; i++)
		{
			Transform c = t.GetChild(i);
			if (!c.gameObject.activeInHierarchy) continue;
			Vector3 p = NGUIMath.LocalToLocal(t, sv.transform, c.localPosition);
			float d = AxisDistance(sv, p - center);
			if (d < bestDist)
			{
				bestDist = d;
				best = c;
			}
		}
		if (best != null) CenterOn(best);
	}

	// Stops recentring after drags; CenterOn and Recenter still work
	public void DetachScrollCentering()
	{
		UIScrollView sv = FindScrollView();
		if (sv != null && sv.centerOnChild == this) sv.centerOnChild = null;
	}

	// Moves the scroll view so the target sits at the view's centre
	public void CenterOn(Transform target)
	{
		if (target == null) return;
		UIScrollView sv = FindScrollView();
		if (sv == null || sv.panel == null) return;
		Vector4 clip = sv.panel.finalClipRegion;
		Vector3 p = NGUIMath.LocalToLocal(target.parent, sv.transform, target.localPosition);
		Vector3 offset = p - new Vector3(clip.x, clip.y, p.z);
		if (sv.movement == UIScrollView.Movement.Horizontal) offset.y = 0f;
		else if (sv.movement == UIScrollView.Movement.Vertical) offset.x = 0f;
		offset.z = 0f;
		if (offset.x != 0f || offset.y != 0f) sv.MoveRelative(-offset);
		mCenteredObject = target.gameObject;
		if (onCenter != null) onCenter(mCenteredObject);
		if (onFinished != null) onFinished();
	}

	UIScrollView FindScrollView()
	{
		if (mScrollView == null) mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
		return mScrollView;
	}

	static float AxisDistance(UIScrollView sv, Vector3 d)
	{
		if (sv.movement == UIScrollView.Movement.Horizontal) return Mathf.Abs(d.x);
		if (sv.movement == UIScrollView.Movement.Vertical) return Mathf.Abs(d.y);
		return new Vector2(d.x, d.y).magnitude;
	}
}
