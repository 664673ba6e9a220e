// Stand-in for the Unity engine: SendMessageOptions. Written from the game's callers; whether a message must find a receiver.
namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1,
	}
}
