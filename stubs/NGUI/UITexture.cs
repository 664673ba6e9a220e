// Stand-in for NGUI: UITexture. Written from the game's callers; holds its texture, draws
// nothing.
using UnityEngine;

public class UITexture : UIBasicSprite
{
	protected Texture mTexture;

	public Texture mainTexture
	{
		get { return mTexture; }
		set { mTexture = value; }
	}

	// Takes the size of the texture (an empty one leaves the size as it is)
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		if (mTexture != null && mTexture.width > 0 && mTexture.height > 0 && (type == Type.Simple || type == Type.Filled))
			SetDimensions(mTexture.width, mTexture.height);
	}
}
