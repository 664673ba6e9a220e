// Stand-in for the SpriteStudio player: SsAnimation. Written from the game's callers; an
// animation asset: its parts, its images, its frame rate and last frame.
using UnityEngine;

public class SsAnimation : ScriptableObject
{
	public SsPartRes[] PartList = new SsPartRes[0];
	public SsImageFile[] ImageList = new SsImageFile[0];
	public int FPS = 30;
	// frames run 0..EndFrame
	public int EndFrame;
}
