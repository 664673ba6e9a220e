//---------------------------------------------------------------------------
/**
 *	@file	PlayStageParam.cs
 *	@brief	シリーズごとの到達レベル（Level / 100 が表示レベル）
 */
//---------------------------------------------------------------------------
public class PlayStageParam
{
	/**	シリーズ（Def.SERIES の値）	*/
	public int Series { get; set; }
	/**	到達レベル	*/
	public int Level { get; set; }
}
