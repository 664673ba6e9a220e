//---------------------------------------------------------------------------
/**
 *	@file	PlayerData.LoseStreak.cs
 *	@brief	保存データのうちラビリンスのイベントの分
 */
//---------------------------------------------------------------------------
public partial class PlayerData
{
	/**	最後に遊んだステージ(LastPlaySeries / LastPlayLevel)に続けて負けた回数	*/
	public int LastPlayLevelCount { get; set; }
}
