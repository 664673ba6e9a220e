// Stand-in for the Unity engine: GUIStyle. Written from the game's callers; how a GUI element looks (held only).
namespace UnityEngine
{
	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public TextAnchor alignment = TextAnchor.UpperLeft;
		public Vector2 contentOffset = Vector2.zero;
		public int fontSize;
		public bool stretchWidth;
		public bool wordWrap;
	}
}
