//------------------------------------------------------------------------------
/**
	@file	UISsPart.cs
	@brief	UISsSprite のパーツ。SsSprite のパーツを包む
*/
//------------------------------------------------------------------------------
public class UISsPart
{
	private SsPart mPart;

	public UISsPart(SsPart a_part)
	{
		mPart = a_part;
	}

	/// <summary>
	/// 差し替えたマテリアルを元に戻す
	/// </summary>
	public void RevertChangedMaterial()
	{
		// A null part is allowed; the call then does nothing.
		if (mPart != null)
		{
			mPart.RevertChangedMaterial();
		}
	}
}
