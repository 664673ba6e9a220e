// Stand-in for the Unity engine: ScriptableObject. Written from the game's callers; a data asset, made with CreateInstance.
using System;
using System.Reflection;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

		// A new instance; its Awake and OnEnable run as in the engine.
		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.SendCreated();
			return so;
		}

		void SendCreated()
		{
			foreach (string n in new string[] { "Awake", "OnEnable" })
			{
				for (Type t = GetType(); t != null && t != typeof(ScriptableObject); t = t.BaseType)
				{
					MethodInfo m = t.GetMethod(n, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
					if (m == null) continue;
					try { m.Invoke(this, null); }
					catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
					break;
				}
			}
		}

		internal override Object CloneAsset()
		{
			ScriptableObject c = (ScriptableObject)base.CloneAsset();
			c.SendCreated();
			return c;
		}
	}
}
