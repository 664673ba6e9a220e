// Stand-in for the Unity engine: GameObject. Written from the game's callers; holds the scene tree for a console host:
// components, active flag, layer, Find and messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> _components = new List<Component>();
		internal Transform _transform;
		internal bool _activeSelf = true;
		// Held by Resources or an asset bundle: not in the scene, gets no messages.
		internal bool _isAsset;

		public int layer;
		public bool isStatic;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type t in components) AddComponent(t);
		}

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			_isAsset = asset;
			_transform = (Transform)EngineScene.CreateComponent(typeof(Transform), this);
			_components.Add(_transform);
			EngineScene.Register(this);
		}

		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }

		//------------------------------------------------------------
		// Active flags
		//------------------------------------------------------------
		public bool activeSelf { get { return _activeSelf; } }
		// The old name: reads activeInHierarchy, sets like SetActive.
		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}
		public bool activeInHierarchy
		{
			get
			{
				if (_destroyed || !_activeSelf) return false;
				Transform p = _transform._parent;
				if (p == null) return !_isAsset;
				return p._gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (_destroyed || _activeSelf == value) return;
			bool was = activeInHierarchy;
			_activeSelf = value;
			if (was != activeInHierarchy) EngineScene.OnActiveChanged(this);
		}

		//------------------------------------------------------------
		// Components
		//------------------------------------------------------------
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType) { return EngineScene.AddComponent(this, componentType); }

		public T GetComponent<T>()
		{
			foreach (Component c in _components)
				if (!c._destroyed && c is T) return (T)(object)c;
			return default(T);
		}
		public Component GetComponent(Type type)
		{
			foreach (Component c in _components)
				if (!c._destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in _components)
				if (!c._destroyed && c is T) list.Add((T)(object)c);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			Component c = GetComponentInChildren(typeof(T), includeInactive);
			return c == null ? default(T) : (T)(object)c;
		}
		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			foreach (GameObject go in EngineScene.Subtree(this))
			{
				if (!includeInactive && !go.activeInHierarchy) continue;
				Component c = go.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			foreach (GameObject go in EngineScene.Subtree(this))
			{
				if (!includeInactive && !go.activeInHierarchy) continue;
				list.AddRange(go.GetComponents<T>());
			}
			return list.ToArray();
		}

		public T GetComponentInParent<T>()
		{
			Component c = GetComponentInParent(typeof(T));
			return c == null ? default(T) : (T)(object)c;
		}
		public Component GetComponentInParent(Type type)
		{
			for (Transform t = _transform; t != null; t = t._parent)
			{
				if (!t._gameObject.activeInHierarchy) continue;
				Component c = t._gameObject.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}

		//------------------------------------------------------------
		// Messages
		//------------------------------------------------------------
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			// The message is sent even when this object is inactive; Unity does not send messages
			// to inactive objects.
			if (!EngineScene.SendMessageTo(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		//------------------------------------------------------------
		// Find
		//------------------------------------------------------------
		// An active object by name, or by path from a root object ("Root/Child/Leaf", a leading '/' allowed).
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			if (name.IndexOf('/') >= 0)
			{
				string path = name.TrimStart('/');
				int cut = path.IndexOf('/');
				string rootName = cut < 0 ? path : path.Substring(0, cut);
				foreach (GameObject root in EngineScene.RootObjects())
				{
					if (root.name != rootName || !root.activeInHierarchy) continue;
					if (cut < 0) return root;
					Transform t = root.transform.Find(path.Substring(cut + 1));
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			foreach (GameObject go in EngineScene.AllObjects())
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}
	}
}
