// Stand-in for the Unity engine: GUIStyleState. Written from the game's callers; background and text colour of a GUI style.
namespace UnityEngine
{
	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = Color.black;
	}
}
