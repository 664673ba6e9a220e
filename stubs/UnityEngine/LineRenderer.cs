// Stand-in for the Unity engine: LineRenderer. Written from the game's callers; draws a line (here: holds its renderer values).
namespace UnityEngine
{
	public class LineRenderer : Renderer
	{
	}
}
