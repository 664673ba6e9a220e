// Stand-in for the Unity engine: GUIContent. Written from the game's callers; the text of a GUI element.
namespace UnityEngine
{
	public class GUIContent
	{
		public string text;

		public GUIContent() { text = ""; }
		public GUIContent(string text) { this.text = text; }
	}
}
