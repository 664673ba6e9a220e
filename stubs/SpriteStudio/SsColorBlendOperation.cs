// Stand-in for the SpriteStudio player: SsColorBlendOperation. Written from the game's callers;
// the colour blend of a part (the game tests for Mul).

public enum SsColorBlendOperation
{
	Non,
	Mul,
}
