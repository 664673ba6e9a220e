// Stand-in for the Unity engine: WrapMode. Written from the game's callers; how a curve repeats outside its keys.
namespace UnityEngine
{
	public enum WrapMode
	{
		Once = 1,
		Loop = 2,
		PingPong = 4,
		Default = 0,
		ClampForever = 8,
		Clamp = 1,
	}
}
