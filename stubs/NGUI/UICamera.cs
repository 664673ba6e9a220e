// Stand-in for NGUI: UICamera, the event dispatcher. Written from the game's callers and the
// start's "tap PATH" command; there is no screen, so a touch is delivered by Tap.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	// One touch (or the mouse): where it is and what it presses
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 delta;
		public Vector2 totalDelta;
		public GameObject current;
		public GameObject pressed;
		public float pressTime;
	}

	public static MouseOrTouch currentTouch = null;
	public static int currentTouchID = -100;
	public static GameObject hoveredObject = null;
	public static GameObject selectedObject = null;
	public static bool isDragging = false;
	public static Camera currentCamera = null;

	// Delivers a tap to the object as a finger does: OnPress(true), OnPress(false), then
	// OnClick. An inactive object, one with a disabled collider and a disabled button get none.
	public static void Tap(GameObject go)
	{
		if (!CanTap(go)) return;
		MouseOrTouch touch = new MouseOrTouch();
		touch.current = go;
		touch.pressed = go;
		touch.pressTime = RealTime.time;
		currentTouch = touch;
		currentTouchID = 0;
		hoveredObject = go;
		try
		{
			Notify(go, "OnPress", true);
			selectedObject = go;
			Notify(go, "OnPress", false);
			if (CanTap(go)) Notify(go, "OnClick", null);
		}
		finally
		{
			currentTouch = null;
			currentTouchID = -100;
			hoveredObject = null;
		}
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
