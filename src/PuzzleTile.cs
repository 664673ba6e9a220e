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
	/**	盤の上の位置(列, 行)と、動かせるか・通れるか(属性のマス)	*/
	public IntVector2 TilePos { get; set; }
	/// <summary>
	/// Defaults to true; PuzzleManager.GetTile with a_movableOnly returns null for a tile set to
	/// false.
	/// </summary>
	public bool Movable { get; set; } = true;
	public bool Through { get; set; } = true;
	/// <summary>
	/// Returns the same value as Movable; this method form is what GetTile calls.
	/// </summary>
	public bool isMovable() { return Movable; }
	public bool isThrough() { return Through; }
}
