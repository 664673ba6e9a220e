// Stand-in for the Unity engine: Coroutine. Written from the game's callers; a running routine, which another coroutine can yield to wait for its end.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour mOwner;
		internal IEnumerator mRoot;
		internal string mMethodName;
		internal Stack<IEnumerator> mStack = new Stack<IEnumerator>();
		internal bool mDone;
		internal object mWait;		// what the routine yielded last
		internal float mWaitUntil;	// for WaitForSeconds
		internal int mSteppedFrame = -1;

		internal Coroutine() { }
	}
}
