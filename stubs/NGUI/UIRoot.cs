// Stand-in for NGUI: UIRoot. Written from the game's callers; holds the UI's logical screen
// size, scales nothing.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	// Logical screen size the UI is laid out in
	public int manualWidth = 1280;
	public int manualHeight = 720;

	// Height the UI is laid out in
	public int activeHeight
	{
		get { return manualHeight; }
	}
}
