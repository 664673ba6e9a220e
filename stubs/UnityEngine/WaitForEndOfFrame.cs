// Stand-in for the Unity engine: WaitForEndOfFrame. Written from the game's callers; a coroutine resumes after LateUpdate of the same frame.
namespace UnityEngine
{
	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}
}
