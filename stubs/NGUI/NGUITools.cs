// Stand-in for NGUI: NGUITools. Written from the game's callers; active flags, widget
// colliders and parent look-ups.
using UnityEngine;

public static class NGUITools
{
	public static void SetActive(GameObject go, bool state)
	{
		if (go != null) go.SetActive(state);
	}

	// Sets the object's own flag. Flags are per object, so the mode changes nothing.
	public static void SetActive(GameObject go, bool state, bool compatibilityMode)
	{
		SetActive(go, state);
	}

	// Active in the scene (itself and all its parents)
	public static bool GetActive(GameObject go)
	{
		return go != null && go.activeInHierarchy;
	}

	// Enabled and active in the scene
	public static bool GetActive(Behaviour mb)
	{
		return mb != null && mb.enabled && mb.gameObject.activeInHierarchy;
	}

	public static void SetActiveSelf(GameObject go, bool state)
	{
		if (go != null && go.activeSelf != state) go.SetActive(state);
	}

	// Sets the flag of each direct child
	public static void SetActiveChildren(GameObject go, bool state)
	{
		if (go == null) return;
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; i++)
			t.GetChild(i).gameObject.SetActive(state);
	}

	public static BoxCollider AddWidgetCollider(GameObject go)
	{
		return AddWidgetCollider(go, false);
	}

	// Gives the object a BoxCollider (adding one if needed) covering its widgets and its
	// children's widgets
	public static BoxCollider AddWidgetCollider(GameObject go, bool considerInactive)
	{
		if (go == null) return null;
		BoxCollider box = go.GetComponent<BoxCollider>();
		if (box == null) box = go.AddComponent<BoxCollider>();
		Vector3 min, max;
		if (NGUIMath.CalculateRelativeWidgetBounds(go.transform, go.transform, considerInactive, out min, out max))
		{
			box.center = new Vector3((min.x + max.x) * 0.5f, (min.y + max.y) * 0.5f, 0f);
			box.size = new Vector3(max.x - min.x, max.y - min.y, 0f);
		}
		else
		{
			box.center = Vector3.zero;
			box.size = Vector3.zero;
		}
		return box;
	}

	// The first T on the object or up its parents
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		return FindInParents<T>(go.transform);
	}

	public static T FindInParents<T>(Transform t) where T : Component
	{
		while (t != null)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
			t = t.parent;
		}
		return null;
	}
}
