// Stand-in for the SpriteStudio player: SsImageFile. Written from the game's callers; an image
// of an animation with the materials drawn with it (values only).
using UnityEngine;

public class SsImageFile
{
	public Material[] materials = new Material[0];
}
