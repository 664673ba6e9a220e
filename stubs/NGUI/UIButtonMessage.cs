// Stand-in for NGUI: UIButtonMessage. Written from the game's callers; on its trigger it sends
// functionName to the target, with this object as the argument.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
		OnDoubleClick,
	}

	// Receiver of the message (this object when null)
	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;
	// Send to the target's children as well
	public bool includeChildren = false;

	protected virtual void OnHover(bool isOver)
	{
		if ((isOver && trigger == Trigger.OnMouseOver) || (!isOver && trigger == Trigger.OnMouseOut)) Send();
	}

	protected virtual void OnPress(bool isPressed)
	{
		if ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease)) Send();
	}

	protected virtual void OnClick()
	{
		if (trigger == Trigger.OnClick) Send();
	}

	protected virtual void OnDoubleClick()
	{
		if (trigger == Trigger.OnDoubleClick) Send();
	}

	void Send()
	{
		if (!enabled || string.IsNullOrEmpty(functionName)) return;
		GameObject go = (target != null) ? target : gameObject;
		if (includeChildren)
		{
			Transform[] all = go.GetComponentsInChildren<Transform>();
			foreach (Transform t in all)
				t.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			go.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}
}
