//---------------------------------------------------------------------------
/**
 *	@file	SMTileInfo.cs
 *	@brief	マスごとの追加情報(落下物、タイマー、ワープなど)
 */
//---------------------------------------------------------------------------

using System.Collections.Generic;

public class SMTileInfo : ISMTileInfo
{
	public SMTileInfo()
	{
		// Stocks starts as an empty list rather than null, and TimerRemain starts at -1, which
		// means no timer.
		Stocks = new List<Def.TILE_KIND>();
		TimerRemain = -1;
	}

	public List<Def.TILE_KIND> Stocks { get; set; }
	/**	タイマーの残り(-1はなし)	*/
	public int TimerRemain { get; set; }
	public bool FallIngredient { get; set; }
	public bool FallPresentBox { get; set; }
	public bool FallMovableWall { get; set; }
	public bool FallPair { get; set; }
	public bool FallTimerBomb { get; set; }
	public bool TileAttribute_BLANK { get; set; }
	public bool TileAttribute_FIND { get; set; }
	public Def.TILE_KIND FindType { get; set; }
	public string FindImageName { get; set; }
	public int FindSizeX { get; set; }
	public int FindSizeY { get; set; }
	public int FindRotate { get; set; }
	public int WarpIndex { get; set; }
	public int WarpOutPosX { get; set; }
	public int WarpOutPosY { get; set; }
	public bool MakeObstacleArea { get; set; }
	public bool TileAttribute2_FAMILIAR_SPIRIT { get; set; }
	public byte FamiliarSpiritID { get; set; }
	/// <summary>
	/// A nonzero value places this cell on the path in that order, as read by DianaWayPosList. As a
	/// byte, it allows at most 255 steps.
	/// </summary>
	public byte DianaWayKindNum { get; set; }
}
