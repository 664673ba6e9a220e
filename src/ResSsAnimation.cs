//--------------------------------------------------------------
/*!
	@brief	SpriteStudioアニメーションの資源
*/
//--------------------------------------------------------------
public class ResSsAnimation : ResourceInstance
{
	public bool Preload;
	/// <summary>
	/// Set by the async loader; it stays null when the animation fails to load.
	/// </summary>
	public SsAnimation SsAnime;

	public ResSsAnimation(string a_name) : base(TYPE.SS_ANIMATION, a_name)
	{
	}
}
