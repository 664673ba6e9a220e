//---------------------------------------------------------------------------
/**
 *	@file	SMGridData.cs
 *	@brief	盤面データ. マスごとにタイル、属性タイル、追加情報を持つ.
 */
//---------------------------------------------------------------------------

public class SMGridData
{
	/// <summary>
	/// All three arrays are row-major with Width*Height cells at index y*Width+x, so on a 9-wide
	/// grid cell (2,3) is index 29.
	/// </summary>
	private SMTile[] mTiles;
	private SMAttributeTile[] mAttributeTiles;
	private SMTileInfo[] mTileInfos;

	/// <summary>
	/// Every cell starts as null until it is set.
	/// </summary>
	public SMGridData(int a_width, int a_height)
	{
		Width = a_width;
		Height = a_height;
		mTiles = new SMTile[a_width * a_height];
		mAttributeTiles = new SMAttributeTile[a_width * a_height];
		mTileInfos = new SMTileInfo[a_width * a_height];
	}

	public int Width { get; private set; }
	public int Height { get; private set; }

	/**	盤面の外はnull	*/
	public SMTile GetTile(int x, int y)
	{
		return IsIn(x, y) ? mTiles[y * Width + x] : null;
	}

	public void SetTile(int x, int y, SMTile a_tile)
	{
		// Writes outside the grid are dropped without error, just as reads there return null.
		if (IsIn(x, y)) { mTiles[y * Width + x] = a_tile; }
	}

	public SMAttributeTile GetAttributeTile(int x, int y)
	{
		return IsIn(x, y) ? mAttributeTiles[y * Width + x] : null;
	}

	public void SetAttributeTile(int x, int y, SMAttributeTile a_tile)
	{
		if (IsIn(x, y)) { mAttributeTiles[y * Width + x] = a_tile; }
	}

	public SMTileInfo GetTileInfo(int x, int y)
	{
		return IsIn(x, y) ? mTileInfos[y * Width + x] : null;
	}

	public void SetTileInfo(int x, int y, SMTileInfo a_info)
	{
		if (IsIn(x, y)) { mTileInfos[y * Width + x] = a_info; }
	}

	/// <summary>
	/// Each axis is checked separately, because checking only the flat index would let x = Width
	/// wrap into the next row.
	/// </summary>
	private bool IsIn(int x, int y)
	{
		return 0 <= x && x < Width && 0 <= y && y < Height;
	}
}
