// Stand-in for the Unity engine: GL. Written from the game's callers; low-level drawing state (held only).
namespace UnityEngine
{
	public static class GL
	{
		internal static bool sRevertBackfacing;

		public static void SetRevertBackfacing(bool revertBackFaces) { sRevertBackfacing = revertBackFaces; }
	}
}
