// Stand-in for the Unity engine: YieldInstruction. Written from the game's callers; base of what a coroutine can wait on.
namespace UnityEngine
{
	public class YieldInstruction
	{
	}
}
