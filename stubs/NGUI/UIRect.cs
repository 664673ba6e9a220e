// Stand-in for NGUI: UIRect. Written from the game's callers; the base of widgets and panels.
// Holds alpha and the four anchors; UpdateAnchors fits the rectangle to its anchor targets.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	// When anchors are applied by the stand-in's own frame calls
	public enum AnchorUpdate
	{
		OnEnable,
		OnUpdate,
		OnStart,
	}

	// One side's anchor: a target, a fraction of the target's rectangle and a pixel offset
	public class AnchorPoint
	{
		public Transform target;
		public float relative = 0f;
		public int absolute = 0;

		public AnchorPoint() { }
		public AnchorPoint(float relative) { this.relative = relative; }

		public void Set(float relative, float absolute)
		{
			this.relative = relative;
			this.absolute = Mathf.RoundToInt(absolute);
		}

		public void Set(Transform target, float relative, float absolute)
		{
			this.target = target;
			Set(relative, absolute);
		}
	}

	public AnchorPoint leftAnchor = new AnchorPoint(0f);
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint(0f);
	public AnchorPoint topAnchor = new AnchorPoint(1f);

	public AnchorUpdate updateAnchors = AnchorUpdate.OnUpdate;

	// 0..1, applied to what the rect draws
	public abstract float alpha { get; set; }

	public bool isAnchored
	{
		get
		{
			return leftAnchor.target != null || rightAnchor.target != null
				|| bottomAnchor.target != null || topAnchor.target != null;
		}
	}

	//---------------------------------------------------------------
	// Anchors
	//---------------------------------------------------------------
	public void SetAnchor(GameObject go)
	{
		SetAnchor(go != null ? go.transform : null);
	}

	// Anchors all four sides to t, filling its rectangle. A null t clears the anchors.
	public void SetAnchor(Transform t)
	{
		leftAnchor.Set(t, 0f, 0f);
		rightAnchor.Set(t, 1f, 0f);
		bottomAnchor.Set(t, 0f, 0f);
		topAnchor.Set(t, 1f, 0f);
	}

	public void ResetAndUpdateAnchors()
	{
		UpdateAnchors();
	}

	// Fits the rectangle to the anchored sides, in the parent's space.
	public void UpdateAnchors()
	{
		if (!isAnchored) return;
		Vector3[] own = GetSidesInParent();
		float left = own[0].x;
		float bottom = own[0].y;
		float right = own[2].x;
		float top = own[2].y;
		if (leftAnchor.target != null) left = AnchorValue(leftAnchor, true);
		if (rightAnchor.target != null) right = AnchorValue(rightAnchor, true);
		if (bottomAnchor.target != null) bottom = AnchorValue(bottomAnchor, false);
		if (topAnchor.target != null) top = AnchorValue(topAnchor, false);
		OnAnchor(left, bottom, right, top);
	}

	float AnchorValue(AnchorPoint ap, bool horizontal)
	{
		Vector3[] c = GetTargetCorners(ap.target);
		Transform parent = transform.parent;
		Vector3 bl = NGUIMath.WorldToLocal(parent, c[0]);
		Vector3 tr = NGUIMath.WorldToLocal(parent, c[2]);
		if (horizontal) return Mathf.Lerp(bl.x, tr.x, ap.relative) + ap.absolute;
		return Mathf.Lerp(bl.y, tr.y, ap.relative) + ap.absolute;
	}

	// World corners (bottom-left, top-left, top-right, bottom-right) of an anchor target
	static Vector3[] GetTargetCorners(Transform t)
	{
		UIRect rect = t.GetComponent<UIRect>();
		Vector3[] local;
		if (rect != null)
		{
			local = rect.localCorners;
		}
		else
		{
			UIRoot root = t.GetComponent<UIRoot>();
			if (root != null)
			{
				float w = root.manualWidth * 0.5f;
				float h = root.manualHeight * 0.5f;
				local = new Vector3[] { new Vector3(-w, -h), new Vector3(-w, h), new Vector3(w, h), new Vector3(w, -h) };
			}
			else
			{
				local = new Vector3[] { Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero };
			}
		}
		Vector3[] world = new Vector3[4];
		for (int i = 0; i < 4; i++) world[i] = NGUIMath.LocalToWorld(t, local[i]);
		return world;
	}

	Vector3[] GetSidesInParent()
	{
		Vector3[] local = localCorners;
		Vector3[] res = new Vector3[4];
		for (int i = 0; i < 4; i++)
		{
			Vector3 p = Vector3.Scale(local[i], transform.localScale);
			res[i] = transform.localRotation * p + transform.localPosition;
		}
		return res;
	}

	// The rectangle in its own space: bottom-left, top-left, top-right, bottom-right
	public abstract Vector3[] localCorners { get; }

	// Takes the anchored sides, in the parent's space
	protected abstract void OnAnchor(float left, float bottom, float right, float top);

	//---------------------------------------------------------------
	// Frame calls (the engine finds them by name)
	//---------------------------------------------------------------
	protected virtual void OnEnable()
	{
		if (updateAnchors == AnchorUpdate.OnEnable) UpdateAnchors();
	}

	protected virtual void Start()
	{
		if (updateAnchors == AnchorUpdate.OnStart) UpdateAnchors();
	}

	protected virtual void Update()
	{
		if (updateAnchors == AnchorUpdate.OnUpdate) UpdateAnchors();
	}
}
