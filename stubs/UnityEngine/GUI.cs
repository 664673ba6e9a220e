// Stand-in for the Unity engine: GUI. Written from the game's callers; the immediate-mode GUI draws nothing here.
// It holds the text of the boxes drawn in this frame's OnGUI pass (cleared at the start of each pass).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		public static readonly List<string> DrawnBoxes = new List<string>();

		public static void Box(Rect position, GUIContent content, GUIStyle style)
		{
			DrawnBoxes.Add(content != null ? content.text : string.Empty);
		}

		internal static void BeginFrame() { DrawnBoxes.Clear(); }
	}
}
