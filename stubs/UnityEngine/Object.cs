// Stand-in for the Unity engine: Object. Written from the game's callers; base of every engine object, with the engine's
// null test (a destroyed object equals null) and Destroy/Instantiate/Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int sNextId = 1;

		internal int _instanceId;
		internal bool _destroyed;
		string mName = "";

		public Object()
		{
			_instanceId = sNextId++;
		}

		public virtual string name
		{
			get { return mName; }
			set { mName = value; }
		}

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o._destroyed; }

		// A destroyed object compares equal to null, like in the engine.
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public override bool Equals(object other)
		{
			if (other == null) return IsNull(this);
			return ReferenceEquals(this, other);
		}
		public override int GetHashCode() { return _instanceId; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		//------------------------------------------------------------
		// Destroy
		//------------------------------------------------------------
		// Destroyed at the end of the current frame.
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			EngineScene.QueueDestroy(obj, t);
		}
		public static void DestroyImmediate(Object obj) { EngineScene.DestroyNow(obj); }
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { EngineScene.DestroyNow(obj); }

		// Scene objects live on across scene loads anyway; there is a single scene.
		public static void DontDestroyOnLoad(Object target) { }

		//------------------------------------------------------------
		// Instantiate
		//------------------------------------------------------------
		// A copy of a GameObject (with its children and components), of a component's object, or of an asset.
		// A null original gives null (the engine throws), so callers that test the copy for null run on.
		public static Object Instantiate(Object original) { return EngineScene.Instantiate(original, null, false, Vector3.zero, Quaternion.identity); }
		public static Object Instantiate(Object original, Transform parent) { return EngineScene.Instantiate(original, parent, false, Vector3.zero, Quaternion.identity); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return EngineScene.Instantiate(original, null, true, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }

		// Copy of an asset that is not in the scene (texture, material, scriptable object ...).
		internal virtual Object CloneAsset()
		{
			Object c = (Object)MemberwiseClone();
			c._instanceId = sNextId++;
			c._destroyed = false;
			c.mName = mName + "(Clone)";
			return c;
		}

		// Marks the object gone; subclasses free what they hold.
		internal virtual void OnDestroyObject() { _destroyed = true; }

		//------------------------------------------------------------
		// Find
		//------------------------------------------------------------
		// The first component of the type on an active object, or null.
		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in EngineScene.FindObjects(type, true)) return o;
			return null;
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object[] FindObjectsOfType(Type type) { return EngineScene.FindObjects(type, false).ToArray(); }
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<Object> list = EngineScene.FindObjects(typeof(T), false);
			T[] arr = new T[list.Count];
			for (int i = 0; i < arr.Length; i++) arr[i] = (T)list[i];
			return arr;
		}
	}
}
