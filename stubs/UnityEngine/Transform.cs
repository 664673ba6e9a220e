// Stand-in for the Unity engine: Transform. Written from the game's callers; position, rotation and scale of an object,
// its parent and children. World values are composed from the parents.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform _parent;
		internal List<Transform> _children = new List<Transform>();
		Vector3 mLocalPosition = Vector3.zero;
		Quaternion mLocalRotation = Quaternion.identity;
		Vector3 mLocalScale = Vector3.one;

		protected Transform() { }

		//------------------------------------------------------------
		// Local values
		//------------------------------------------------------------
		public Vector3 localPosition { get { return mLocalPosition; } set { mLocalPosition = value; } }
		public Quaternion localRotation { get { return mLocalRotation; } set { mLocalRotation = value; } }
		public Vector3 localScale { get { return mLocalScale; } set { mLocalScale = value; } }
		public Vector3 localEulerAngles
		{
			get { return mLocalRotation.eulerAngles; }
			set { mLocalRotation = Quaternion.Euler(value); }
		}

		//------------------------------------------------------------
		// World values
		//------------------------------------------------------------
		public Vector3 position
		{
			get { return _parent == null ? mLocalPosition : _parent.TransformPoint(mLocalPosition); }
			set { mLocalPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return _parent == null ? mLocalRotation : _parent.rotation * mLocalRotation; }
			set { mLocalRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}
		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}
		// World scale, without skew.
		public Vector3 lossyScale
		{
			get { return _parent == null ? mLocalScale : Vector3.Scale(_parent.lossyScale, mLocalScale); }
		}

		// Local point to world point.
		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 inParent = mLocalPosition + mLocalRotation * Vector3.Scale(mLocalScale, p);
			return _parent == null ? inParent : _parent.TransformPoint(inParent);
		}
		public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }

		// World point to local point.
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 inParent = _parent == null ? p : _parent.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(mLocalRotation) * (inParent - mLocalPosition);
			return new Vector3(Div(v.x, mLocalScale.x), Div(v.y, mLocalScale.y), Div(v.z, mLocalScale.z));
		}
		public Vector3 InverseTransformPoint(float x, float y, float z) { return InverseTransformPoint(new Vector3(x, y, z)); }

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		//------------------------------------------------------------
		// Tree
		//------------------------------------------------------------
		public Transform parent
		{
			get { return _parent; }
			set { SetParent(value, true); }
		}
		public void SetParent(Transform p) { SetParent(p, true); }

		// worldPositionStays keeps the world position, rotation and scale; otherwise the local ones are kept.
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == _parent) return;
			for (Transform t = p; t != null; t = t._parent)
			{
				if (t == this) { Debug.LogError("SetParent: a transform cannot be its own ancestor"); return; }
			}
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			bool was = _gameObject.activeInHierarchy;
			AttachTo(p);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = _parent == null ? Vector3.one : _parent.lossyScale;
				mLocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			if (was != _gameObject.activeInHierarchy) EngineScene.OnActiveChanged(_gameObject);
		}

		// Moves this transform to the end of p's children (or to the roots), without messages.
		internal void AttachTo(Transform p)
		{
			if (_parent != null) _parent._children.Remove(this);
			_parent = p;
			if (p != null) p._children.Add(this);
		}

		public int childCount { get { return _children.Count; } }
		public Transform GetChild(int index) { return _children[index]; }

		// A child by name, or by path below this one ("A/B/C"); inactive children are found too.
		public Transform Find(string n)
		{
			if (n == null) return null;
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				if (part.Length == 0) continue;
				if (part == "..") { t = t._parent; if (t == null) return null; continue; }
				Transform found = null;
				foreach (Transform c in t._children)
				{
					if (c.name == part) { found = c; break; }
				}
				if (found == null) return null;
				t = found;
			}
			return t;
		}
		public Transform FindChild(string n) { return Find(n); }

		public void SetAsFirstSibling()
		{
			if (_parent == null) return;
			_parent._children.Remove(this);
			_parent._children.Insert(0, this);
		}

		// Walks the children, as foreach (Transform child in transform) does.
		public IEnumerator GetEnumerator() { return _children.ToArray().GetEnumerator(); }

		internal void CopyLocal(Transform src)
		{
			mLocalPosition = src.mLocalPosition;
			mLocalRotation = src.mLocalRotation;
			mLocalScale = src.mLocalScale;
		}
	}
}
