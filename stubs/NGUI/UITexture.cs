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

	// Takes the size of the texture
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		if (mTexture != null && (type == Type.Simple || type == Type.Filled))
			SetDimensions(mTexture.width, mTexture.height);
	}
}
