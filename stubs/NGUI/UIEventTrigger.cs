// Stand-in for NGUI: UIEventTrigger. Written from the game's callers (a map button's press,
// release and click lists); runs its EventDelegate lists from the touch events.
using System.Collections.Generic;
using UnityEngine;

public class UIEventTrigger : MonoBehaviour
{
	// The trigger running its lists
	public static UIEventTrigger current;

	public List<EventDelegate> onPress = new List<EventDelegate>();
	public List<EventDelegate> onRelease = new List<EventDelegate>();
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public List<EventDelegate> onDrag = new List<EventDelegate>();

	void Run(List<EventDelegate> list)
	{
		if (current != null || !enabled) return;
		current = this;
		try
		{
			EventDelegate.Execute(list);
		}
		finally
		{
			current = null;
		}
	}

	protected virtual void OnPress(bool isPressed) { Run(isPressed ? onPress : onRelease); }
	protected virtual void OnClick() { Run(onClick); }
	protected virtual void OnDrag(Vector2 delta) { Run(onDrag); }
}
