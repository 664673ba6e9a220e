// Stand-in for the Unity engine: Screen. Written from the game's callers; the display size, 640x1136 unless the host sets it.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; set; } = 640;
		public static int height { get; set; } = 1136;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
	}
}
