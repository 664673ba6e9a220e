// Stand-in for the Unity engine: BoxCollider. Written from the game's callers; a box of center and size in local space.
namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
	}
}
