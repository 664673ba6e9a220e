// Stand-in for NGUI: UICamera, the event dispatcher. Written from the game's callers and the
// start's "tap PATH" command; there is no screen, so a touch is delivered by Tap.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	// Delivers a tap to the object as a finger does: OnPress(true), OnPress(false), then
	// OnClick. An inactive object, one with a disabled collider and a disabled button get none.
	public static void Tap(GameObject go)
	{
		if (!CanTap(go)) return;
		Notify(go, "OnPress", true);
		Notify(go, "OnPress", false);
		if (CanTap(go)) Notify(go, "OnClick", null);
	}

	// Whether a touch reaches the object
	public static bool CanTap(GameObject go)
	{
		if (go == null || !go.activeInHierarchy) return false;
		Collider col = go.GetComponent<Collider>();
		if (col != null && !col.enabled) return false;
		UIButton btn = go.GetComponent<UIButton>();
		if (btn != null && !btn.isEnabled) return false;
		return true;
	}

	// Sends the event to the object's components; an inactive object gets nothing
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go == null || !go.activeInHierarchy) return;
		if (obj == null) go.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
		else go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}
}
