//---------------------------------------------------------------------------
/**
 *	@file	PuzzleAttributeInfo.cs
 *	@brief	盤の1マスの床の種類(NORMAL, EDGE, DIANA_ROUTE)と位置(列, 行)
 */
//---------------------------------------------------------------------------
public class PuzzleAttributeInfo
{
	/**	床の種類	*/
	public Def.TILE_KIND kind;
	/**	位置(x = 列, y = 行)。PuzzleBackGrounds が設定する	*/
	public IntVector2 pos;
}
