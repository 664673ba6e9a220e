// Stand-in for the Unity engine: MonoBehaviour. Written from the game's callers; a script component whose messages
// (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy ...) the frame loop sends, and which runs coroutines.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool _awoken;
		internal bool _enabledState;	// OnEnable sent and no OnDisable since
		internal bool _started;

		//------------------------------------------------------------
		// Coroutines
		//------------------------------------------------------------
		// Runs the routine up to its first yield now, then from the frame loop.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
			if (_gameObject == null || !_gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			return CoroutineRunner.Start(this, routine, null);
		}
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = EngineScene.FindMethod(GetType(), methodName, value == null ? 0 : 1);
			if (m == null && value == null) m = EngineScene.FindMethod(GetType(), methodName, 1);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			if (_gameObject == null || !_gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
			IEnumerator routine = (IEnumerator)m.Invoke(this, args);
			return CoroutineRunner.Start(this, routine, methodName);
		}

		public void StopCoroutine(Coroutine routine) { CoroutineRunner.Stop(this, routine); }
		public void StopCoroutine(IEnumerator routine) { CoroutineRunner.Stop(this, routine); }
		public void StopCoroutine(string methodName) { CoroutineRunner.Stop(this, methodName); }
	}
}
