// Stand-in for the Unity engine: CreateAssetMenuAttribute. Written from the game's callers; an editor menu entry for a ScriptableObject (held only).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public sealed class CreateAssetMenuAttribute : Attribute
	{
		public string menuName { get; set; }
		public string fileName { get; set; }
		public int order { get; set; }
	}
}
