// Stand-in for the Unity engine: AudioClip. Written from the game's callers; a sound asset (no samples are held).
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length;
	}
}
