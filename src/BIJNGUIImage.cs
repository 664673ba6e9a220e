//--------------------------------------------------------------
/*!
	@brief	NGUIのアトラスによる画像(ResImage.Imageが返す)
*/
//--------------------------------------------------------------
public class BIJNGUIImage : JALTAROImage
{
	/// <summary>
	/// Adds nothing of its own; the atlas goes straight to the JALTAROImage constructor.
	/// </summary>
	public BIJNGUIImage(UIAtlas a_atlas) : base(a_atlas)
	{
	}
}
