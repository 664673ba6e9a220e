//---------------------------------------------------------------------------
/**
 *	@file	PuzzleTile.cs
 *	@brief	盤の上のタイル1つ(種類と形)
 */
//---------------------------------------------------------------------------
public class PuzzleTile
{
	/**	タイルの種類	*/
	public Def.TILE_KIND Kind { get; set; }
	/**	タイルの形	*/
	public Def.TILE_FORM Form { get; set; }
	/**	種類の表示の表	*/
	public TileData Data { get; set; }
}
