// Stand-in for NGUI: UIEventListener. Written from the game's callers; runs its delegates from
// the touch events the object receives.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);

	// Any value the caller wants to keep with the listener
	public object parameter;

	public VoidDelegate onClick;
	public BoolDelegate onPress;
	public VectorDelegate onDrag;

	protected virtual void OnClick() { if (onClick != null) onClick(gameObject); }
	protected virtual void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
	protected virtual void OnDrag(Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }

	// The object's listener, added when it has none
	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}
