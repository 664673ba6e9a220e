// Stand-in for the Unity engine: GUI. Written from the game's callers; the immediate-mode GUI draws nothing here.
namespace UnityEngine
{
	public static class GUI
	{
		public static void Box(Rect position, GUIContent content, GUIStyle style) { }
	}
}
