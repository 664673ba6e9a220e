// Stand-in for the SpriteStudio player: SsUserDataKeyValue. Written from the game's callers;
// the user-data key a part reports when its frame is reached (the game reads String).

public class SsUserDataKeyValue : SsAttrValueInterface
{
	public string String;

	public SsUserDataKeyValue()
	{
	}

	public SsUserDataKeyValue(string str)
	{
		String = str;
	}
}
