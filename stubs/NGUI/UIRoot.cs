// Stand-in for NGUI: UIRoot. Written from the game's callers; holds the UI's logical screen
// size, scales nothing.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public enum Scaling
	{
		Flexible,
		Constrained,
		ConstrainedOnMobiles,
	}

	public Scaling scalingStyle = Scaling.Flexible;
	// Logical screen size the UI is laid out in
	public int manualWidth = 1280;
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;
	public bool fitWidth = false;
	public bool fitHeight = true;

	// Height the UI is laid out in
	public int activeHeight
	{
		get { return manualHeight; }
	}
}
