// Stand-in for NGUI: RealTime. Written from the game's callers; time that ignores the time
// scale, from the engine's frame loop.
using UnityEngine;

public class RealTime : MonoBehaviour
{
	// Seconds of the last frame, unscaled
	public static float deltaTime
	{
		get { return Time.unscaledDeltaTime; }
	}
}
