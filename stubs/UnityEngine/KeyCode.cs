// Stand-in for the Unity engine: KeyCode. Written from the game's callers; the keys the host can press.
namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Menu = 319,
	}
}
