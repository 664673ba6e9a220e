// Stand-in for the SpriteStudio player: SsRect. Written from the game's callers; the picture
// area of a part in pixels.

public class SsRect
{
	public int Left;
	public int Top;
	public int Right;
	public int Bottom;
}
