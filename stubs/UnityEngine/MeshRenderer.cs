// Stand-in for the Unity engine: MeshRenderer. Written from the game's callers; draws its object's mesh (here: holds values).
namespace UnityEngine
{
	public class MeshRenderer : Renderer
	{
	}
}
