//---------------------------------------------------------------------------
/**
 *	@file	ISMAttributeTile.cs
 *	@brief	属性タイル(マスに重なる属性の連なり)
 */
//---------------------------------------------------------------------------

public interface ISMAttributeTile
{
	/// <summary>
	/// Kind and Form describe this layer; further layers hang off Next.
	/// </summary>
	Def.TILE_KIND Kind { get; }
	Def.TILE_FORM Form { get; }
	/**	次に重なる属性(なければnull)	*/
	ISMAttributeTile Next { get; }
}
