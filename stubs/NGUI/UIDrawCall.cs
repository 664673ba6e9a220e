// Stand-in for NGUI: UIDrawCall. Written from the game's callers; only its clipping kinds are
// used. Draws nothing.
using UnityEngine;

public class UIDrawCall : MonoBehaviour
{
	public enum Clipping
	{
		None,
		TextureMask,
		SoftClip,
		ConstrainButDontClip,
	}
}
