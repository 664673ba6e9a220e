// Stand-in for the Unity engine: Time. Written from the game's callers; game time advanced by the frame loop
// (EngineHost.RunFrame), FrameTime seconds per frame.
namespace UnityEngine
{
	public static class Time
	{
		internal static float sTime;
		internal static float sUnscaledTime;
		internal static float sDeltaTime;
		internal static float sUnscaledDeltaTime;
		internal static int sFrameCount;
		static float sTimeScale = 1f;

		public static float time { get { return sTime; } }
		public static float deltaTime { get { return sDeltaTime; } }
		public static float unscaledDeltaTime { get { return sUnscaledDeltaTime; } }
		// Counted by the frame loop too, so runs are repeatable: FrameTime per frame, whatever the scale.
		public static float realtimeSinceStartup { get { return sUnscaledTime; } }
		public static int frameCount { get { return sFrameCount; } }
		public static float timeScale
		{
			get { return sTimeScale; }
			set { sTimeScale = value < 0f ? 0f : value; }
		}

		internal static void Advance(float frameTime)
		{
			sFrameCount++;
			sUnscaledDeltaTime = frameTime;
			sUnscaledTime += frameTime;
			sDeltaTime = frameTime * sTimeScale;
			sTime += sDeltaTime;
		}

		internal static void Reset()
		{
			sTime = 0f; sUnscaledTime = 0f; sDeltaTime = 0f; sUnscaledDeltaTime = 0f; sFrameCount = 0; sTimeScale = 1f;
		}
	}
}
