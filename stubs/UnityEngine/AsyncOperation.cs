// Stand-in for the Unity engine: AsyncOperation. Written from the game's callers; a coroutine waits until isDone.
namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		internal bool _isDone = true;

		public bool isDone { get { return _isDone; } }
	}
}
