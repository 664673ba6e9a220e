// Stand-in for NGUI: UIFont. Written from the game's callers; a bitmap font labels refer to.
// Holds its values, draws nothing.
using UnityEngine;

public class UIFont : MonoBehaviour
{
	public UIAtlas atlas;
	public Material material;
}
