// Stand-in for the Unity engine: Collider. Written from the game's callers; an area that takes touches when enabled.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
	}
}
