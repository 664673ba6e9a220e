// Stand-in for the Unity engine: UnityEventBase. Written from the game's callers; the list of listeners of an event.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public abstract class UnityEventBase
	{
		internal List<Delegate> mCalls = new List<Delegate>();

		internal void Add(Delegate d) { if (d != null) mCalls.Add(d); }
		internal void Remove(Delegate d) { mCalls.Remove(d); }

		public void RemoveAllListeners() { mCalls.Clear(); }
	}
}
