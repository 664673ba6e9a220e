// Stand-in for the Unity engine: the coroutine scheduler behind MonoBehaviour. Written from the game's callers;
// the frame loop (EngineHost.RunFrame) drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class CoroutineRunner
	{
		static List<Coroutine> sRunning = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Coroutine co = new Coroutine();
			co.mOwner = owner;
			co.mRoot = routine;
			co.mMethodName = methodName;
			co.mStack.Push(routine);
			sRunning.Add(co);
			Step(co);
			return co;
		}

		// Runs the routine until it yields something to wait on, or ends.
		static void Step(Coroutine co)
		{
			co.mSteppedFrame = Time.frameCount;
			co.mWait = null;
			while (!co.mDone)
			{
				IEnumerator top = co.mStack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Finish(co);
					return;
				}
				if (co.mDone) return;
				if (!moved)
				{
					co.mStack.Pop();
					if (co.mStack.Count == 0) { Finish(co); return; }
					continue;	// the caller resumes at once
				}
				object y = top.Current;
				IEnumerator nested = y as IEnumerator;
				if (nested != null) { co.mStack.Push(nested); continue; }
				co.mWait = y;
				WaitForSeconds ws = y as WaitForSeconds;
				if (ws != null) co.mWaitUntil = Time.time + ws.mSeconds;
				return;
			}
		}

		static void Finish(Coroutine co)
		{
			co.mDone = true;
			co.mStack.Clear();
			sRunning.Remove(co);
		}

		static bool Ready(Coroutine co)
		{
			object w = co.mWait;
			if (w == null) return true;
			if (w is WaitForSeconds) return Time.time >= co.mWaitUntil;
			if (w is WaitForEndOfFrame) return false;
			Coroutine c = w as Coroutine;
			if (c != null) return c.mDone;
			AsyncOperation op = w as AsyncOperation;
			if (op != null) return op.isDone;
			return true;
		}

		static bool OwnerAlive(Coroutine co)
		{
			MonoBehaviour o = co.mOwner;
			return !o._destroyed && o._gameObject != null && o._gameObject.activeInHierarchy;
		}

		// After Update: resumes routines whose wait is over (not those that already ran this frame).
		internal static void RunFrame()
		{
			foreach (Coroutine co in sRunning.ToArray())
			{
				if (co.mDone) continue;
				if (!OwnerAlive(co)) { Finish(co); continue; }
				if (co.mSteppedFrame == Time.frameCount) continue;
				if (co.mWait is WaitForEndOfFrame) continue;
				if (Ready(co)) Step(co);
			}
		}

		// After LateUpdate: resumes routines that yielded WaitForEndOfFrame.
		internal static void RunEndOfFrame()
		{
			foreach (Coroutine co in sRunning.ToArray())
			{
				if (co.mDone || !(co.mWait is WaitForEndOfFrame)) continue;
				if (!OwnerAlive(co)) { Finish(co); continue; }
				Step(co);
			}
		}

		internal static void Stop(MonoBehaviour owner, Coroutine routine)
		{
			if (routine == null || routine.mOwner != owner) return;
			Finish(routine);
		}
		internal static void Stop(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (Coroutine co in sRunning.ToArray())
				if (co.mOwner == owner && co.mRoot == routine) Finish(co);
		}
		internal static void Stop(MonoBehaviour owner, string methodName)
		{
			foreach (Coroutine co in sRunning.ToArray())
				if (co.mOwner == owner && co.mMethodName == methodName) Finish(co);
		}
		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (Coroutine co in sRunning.ToArray())
				if (co.mOwner == owner) Finish(co);
		}

		internal static void Clear()
		{
			foreach (Coroutine co in sRunning) { co.mDone = true; co.mStack.Clear(); }
			sRunning.Clear();
		}
	}
}
