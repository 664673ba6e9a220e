// Stand-in for the Unity engine: SerializeField. Written from the game's callers; marks a private field the editor saves (no effect here).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}
}
