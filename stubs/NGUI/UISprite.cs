// Stand-in for NGUI: UISprite. Written from the game's callers; holds its atlas and sprite
// name, draws nothing.
using UnityEngine;

public class UISprite : UIBasicSprite
{
	protected UIAtlas mAtlas;
	protected string mSpriteName;

	public UIAtlas atlas
	{
		get { return mAtlas; }
		set { mAtlas = value; }
	}

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value; }
	}

	// The atlas entry of the sprite, or null without an atlas or name
	public UISpriteData GetAtlasSprite()
	{
		if (mAtlas == null || string.IsNullOrEmpty(mSpriteName)) return null;
		return mAtlas.GetSprite(mSpriteName);
	}

	// Takes the size of the atlas entry (a blank entry of size 0 leaves the size as it is)
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		UISpriteData sd = GetAtlasSprite();
		if (sd != null && sd.width > 0 && sd.height > 0 && (type == Type.Simple || type == Type.Filled))
			SetDimensions(sd.width, sd.height);
	}
}
