// Stand-in for the Unity engine: the scene behind GameObject. Written from the game's callers; keeps the objects,
// creates components, sends the MonoBehaviour messages found by reflection, destroys and copies objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class EngineScene
	{
		static List<GameObject> sObjects = new List<GameObject>();	// scene objects in creation order
		static List<MonoBehaviour> sBehaviours = new List<MonoBehaviour>();

		class PendingDestroy
		{
			public Object obj;
			public float time;
		}
		static List<PendingDestroy> sPendingDestroy = new List<PendingDestroy>();

		[ThreadStatic] internal static GameObject sCreatingFor;

		//------------------------------------------------------------
		// Registry
		//------------------------------------------------------------
		internal static void Register(GameObject go)
		{
			if (!go._isAsset) sObjects.Add(go);
		}

		// Walked lazily: the caller (GameObject.Find) stops at the first match and changes nothing meanwhile.
		internal static IEnumerable<GameObject> AllObjects()
		{
			foreach (GameObject go in sObjects) if (!go._destroyed) yield return go;
		}

		internal static List<GameObject> RootObjects()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in sObjects)
				if (!go._destroyed && go._transform._parent == null) list.Add(go);
			return list;
		}

		// The object and everything below it, parents first.
		internal static List<GameObject> Subtree(GameObject root)
		{
			List<GameObject> list = new List<GameObject>();
			AddSubtree(root._transform, list);
			return list;
		}
		static void AddSubtree(Transform t, List<GameObject> list)
		{
			if (t._gameObject._destroyed) return;
			list.Add(t._gameObject);
			foreach (Transform c in t._children.ToArray()) AddSubtree(c, list);
		}

		internal static List<Object> FindObjects(Type type, bool firstOnly)
		{
			List<Object> list = new List<Object>();
			foreach (GameObject go in sObjects)
			{
				if (go._destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) { list.Add(go); if (firstOnly) return list; continue; }
				foreach (Component c in go._components)
				{
					if (c._destroyed || !type.IsInstanceOfType(c)) continue;
					list.Add(c);
					if (firstOnly) return list;
				}
			}
			return list;
		}

		//------------------------------------------------------------
		// Components
		//------------------------------------------------------------
		internal static Component CreateComponent(Type type, GameObject go)
		{
			GameObject prev = sCreatingFor;
			sCreatingFor = go;
			try
			{
				Component c = (Component)Activator.CreateInstance(type, true);
				c._gameObject = go;
				return c;
			}
			finally
			{
				sCreatingFor = prev;
			}
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
				throw new ArgumentException("AddComponent: not a component type: " + type);
			if (go._destroyed) return null;
			if (typeof(Transform).IsAssignableFrom(type)) return go._transform;
			// Components the type requires come first.
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type req in new Type[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
				{
					if (req != null && go.GetComponent(req) == null) AddComponent(go, req);
				}
			}
			Component c = CreateComponent(type, go);
			go._components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				sBehaviours.Add(mb);
				Refresh(mb);
			}
			return c;
		}

		// Sends Awake/OnEnable/OnDisable as the object's active flag and the script's enabled flag require.
		internal static void Refresh(MonoBehaviour mb)
		{
			if (mb._destroyed || mb._gameObject == null) return;
			bool active = mb._gameObject.activeInHierarchy;
			if (active && !mb._awoken)
			{
				mb._awoken = true;
				Call(mb, "Awake");
				if (mb._destroyed) return;
				active = mb._gameObject.activeInHierarchy;
			}
			bool want = active && mb._enabled;
			if (want && !mb._enabledState)
			{
				mb._enabledState = true;
				Call(mb, "OnEnable");
			}
			else if (!want && mb._enabledState)
			{
				mb._enabledState = false;
				Call(mb, "OnDisable");
			}
			if (!mb._gameObject.activeInHierarchy) CoroutineRunner.StopAll(mb);
		}

		internal static void OnActiveChanged(GameObject root)
		{
			foreach (GameObject go in Subtree(root))
			{
				foreach (Component c in go._components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null) Refresh(mb);
				}
			}
		}

		//------------------------------------------------------------
		// Messages
		//------------------------------------------------------------
		// Keyed by the type itself: the frame loop looks up Update, LateUpdate and OnGUI for every script each frame.
		static Dictionary<(Type, string, int), MethodInfo> sMethodCache = new Dictionary<(Type, string, int), MethodInfo>();

		// A method of the type or its bases, on any access level, taking argCount parameters.
		internal static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			(Type, string, int) key = (type, name, argCount);
			MethodInfo found;
			if (sMethodCache.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition || m.GetParameters().Length != argCount) continue;
					found = m;
					break;
				}
				if (found != null) break;
			}
			sMethodCache[key] = found;
			return found;
		}

		// Calls a message with no argument; an IEnumerator result runs as a coroutine. Exceptions are logged.
		internal static bool Call(MonoBehaviour mb, string name)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, 0);
			if (m == null) return false;
			Invoke(mb, m, null);
			return true;
		}

		static void Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try
			{
				object r = m.Invoke(mb, args);
				IEnumerator routine = r as IEnumerator;
				// Any message that returns an IEnumerator runs as a coroutine here, Update
				// included; Unity accepts a coroutine for Start but reports an error when Update
				// is one.
				if (routine != null && !mb._destroyed && mb._gameObject.activeInHierarchy) CoroutineRunner.Start(mb, routine, m.Name);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			catch (ArgumentException e)
			{
				Debug.LogException(e);
			}
		}

		// Sends the message to every script on the object; true if one had it.
		internal static bool SendMessageTo(GameObject go, string name, object value)
		{
			bool any = false;
			foreach (Component c in go._components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb._destroyed) continue;
				MethodInfo m = FindMethod(mb.GetType(), name, 1);
				ParameterInfo p = m == null ? null : m.GetParameters()[0];
				if (p != null && (value == null ? !p.ParameterType.IsValueType || p.IsOptional : p.ParameterType.IsInstanceOfType(value)))
				{
					Invoke(mb, m, new object[] { value });
					any = true;
					continue;
				}
				m = FindMethod(mb.GetType(), name, 0);
				if (m != null)
				{
					Invoke(mb, m, null);
					any = true;
				}
			}
			return any;
		}

		//------------------------------------------------------------
		// Frame
		//------------------------------------------------------------
		internal static void RunStart()
		{
			foreach (MonoBehaviour mb in sBehaviours.ToArray())
			{
				if (mb._destroyed || mb._started || !mb._enabledState) continue;
				mb._started = true;
				Call(mb, "Start");
			}
		}

		internal static void RunMessage(string name)
		{
			foreach (MonoBehaviour mb in sBehaviours.ToArray())
			{
				if (mb._destroyed || !mb._started || !mb._enabledState) continue;
				Call(mb, name);
			}
		}

		//------------------------------------------------------------
		// Destroy
		//------------------------------------------------------------
		internal static void QueueDestroy(Object obj, float delay)
		{
			PendingDestroy p = new PendingDestroy();
			p.obj = obj;
			p.time = Time.time + Math.Max(0f, delay);
			sPendingDestroy.Add(p);
		}

		// At the end of the frame: destroys what Destroy() marked and whose time has come.
		internal static void RunPendingDestroy()
		{
			if (sPendingDestroy.Count == 0) return;
			float now = Time.time;
			List<PendingDestroy> due = sPendingDestroy.FindAll(p => p.time <= now);
			sPendingDestroy.RemoveAll(p => p.time <= now);
			foreach (PendingDestroy p in due) DestroyNow(p.obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj._destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null) { DestroyGameObject(go); return; }
			Component c = obj as Component;
			if (c != null)
			{
				if (c is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
				DestroyComponent(c, true);
				if (c._gameObject != null) c._gameObject._components.Remove(c);
				return;
			}
			obj.OnDestroyObject();
		}

		static void DestroyGameObject(GameObject root)
		{
			List<GameObject> tree = Subtree(root);
			// OnDisable for every enabled script first, then OnDestroy.
			foreach (GameObject go in tree)
			{
				foreach (Component c in go._components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && !mb._destroyed && mb._enabledState)
					{
						mb._enabledState = false;
						Call(mb, "OnDisable");
					}
				}
			}
			foreach (GameObject go in tree)
			{
				foreach (Component c in go._components.ToArray()) DestroyComponent(c, false);
				go.OnDestroyObject();
			}
			if (root._transform._parent != null) root._transform._parent._children.Remove(root._transform);
			root._transform._parent = null;
			sObjects.RemoveAll(g => g._destroyed);
		}

		static void DestroyComponent(Component c, bool sendDisable)
		{
			if (c._destroyed) return;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				if (sendDisable && mb._enabledState)
				{
					mb._enabledState = false;
					Call(mb, "OnDisable");
				}
				CoroutineRunner.StopAll(mb);
				if (mb._awoken) Call(mb, "OnDestroy");
				sBehaviours.Remove(mb);
			}
			c.OnDestroyObject();
		}

		// Destroys every object at once and forgets pending work (for tests).
		internal static void Reset()
		{
			foreach (GameObject go in RootObjects()) DestroyNow(go);
			sObjects.Clear();
			sBehaviours.Clear();
			sPendingDestroy.Clear();
			CoroutineRunner.Clear();
		}

		//------------------------------------------------------------
		// Instantiate
		//------------------------------------------------------------
		internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3 position, Quaternion rotation)
		{
			if (original == null) return null;
			GameObject srcGo = original as GameObject;
			Component srcComp = original as Component;
			if (srcGo == null && srcComp == null) return original.CloneAsset();
			if (srcGo == null) srcGo = srcComp._gameObject;

			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
			List<Component> sources = new List<Component>();
			GameObject copy = CloneTree(srcGo, map, sources);
			copy.name = srcGo.name + "(Clone)";
			foreach (Component src in sources) CopyFields(src, (Component)map[src], map);

			if (parent != null) copy._transform.AttachTo(parent);
			else if (!worldSpace)
			{
				// Without a parent the copy stands where the original stands.
				copy._transform.position = srcGo._transform.position;
				copy._transform.rotation = srcGo._transform.rotation;
			}
			if (worldSpace)
			{
				copy._transform.position = position;
				copy._transform.rotation = rotation;
			}
			// The copy was built inactive so that no message saw half-copied fields.
			copy._activeSelf = srcGo._activeSelf;
			if (copy.activeInHierarchy) OnActiveChanged(copy);
			return srcComp == null ? (Object)copy : map[srcComp];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<Component> sources)
		{
			GameObject dst = new GameObject(src.name);
			dst._activeSelf = false;
			dst.layer = src.layer;
			dst._transform.CopyLocal(src._transform);
			map[src] = dst;
			map[src._transform] = dst._transform;
			foreach (Component c in src._components)
			{
				if (c._destroyed || c is Transform) continue;
				Component d = CreateComponent(c.GetType(), dst);
				dst._components.Add(d);
				MonoBehaviour mb = d as MonoBehaviour;
				if (mb != null) sBehaviours.Add(mb);
				map[c] = d;
				sources.Add(c);
			}
			foreach (Transform child in src._transform._children)
			{
				if (child._gameObject._destroyed) continue;
				GameObject dc = CloneTree(child._gameObject, map, sources);
				dc._activeSelf = child._gameObject._activeSelf;
				dc._transform.AttachTo(dst._transform);
			}
			return dst;
		}

		// Engine bookkeeping that a copy must not share.
		static bool IsEngineBase(Type t)
		{
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform);
		}

		// Member-wise copy of the fields; references into the copied tree point to the copies.
		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			Behaviour sb = src as Behaviour;
			if (sb != null) ((Behaviour)dst)._enabled = sb._enabled;
			for (Type t = src.GetType(); t != null && !IsEngineBase(t); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Every instance field is copied, private and non-serialized ones too; Unity's
					// Instantiate copies only serialized fields and leaves the others as the new
					// object's constructor and field initializers set them.
					f.SetValue(dst, Remap(f.GetValue(src), map));
				}
			}
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value == null) return null;
			Object o = value as Object;
			if (o != null)
			{
				Object m;
				return map.TryGetValue(o, out m) ? m : o;
			}
			Array arr = value as Array;
			if (arr != null)
			{
				if (arr.Rank != 1) return arr.Clone();
				Array copy = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++) copy.SetValue(Remap(arr.GetValue(i), map), i);
				return copy;
			}
			Type vt = value.GetType();
			if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList src = (IList)value;
				IList copy = (IList)Activator.CreateInstance(vt);
				foreach (object e in src) copy.Add(Remap(e, map));
				return copy;
			}
			// An event of the engine gets a fresh one: listeners added at run time are not copied.
			if (value is UnityEngine.Events.UnityEventBase && vt.GetConstructor(Type.EmptyTypes) != null) return Activator.CreateInstance(vt);
			// Any other reference, such as an instance of a plain serializable class, is shared by
			// the original and the copy; Unity's Instantiate gives the copy its own instance of
			// each serialized class.
			return value;
		}

		class ReferenceComparer : IEqualityComparer<Object>
		{
			public static readonly ReferenceComparer Instance = new ReferenceComparer();
			public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
			public int GetHashCode(Object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
		}
	}
}
