// Stand-in for the Unity engine: Random. Written from the game's callers; pseudo-random numbers.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random sRandom = new System.Random();

		// min inclusive, max exclusive; min when the range is empty.
		public static int Range(int min, int max) { return max <= min ? min : sRandom.Next(min, max); }
		// Both ends inclusive.
		public static float Range(float min, float max) { return min + (max - min) * value; }
		// 0 to 1 inclusive.
		public static float value { get { return (float)(sRandom.Next(0, 16777217) / 16777216.0); } }
	}
}
