// Stand-in for the SpriteStudio player: SsAttrValueInterface. Written from the game's callers;
// the value a part hands to its keyframe callback, read back with `as SsUserDataKeyValue`.

public interface SsAttrValueInterface
{
}
