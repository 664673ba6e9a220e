/*
 * Records the last series and level played, and a nested count of gem purchases that starts empty:
 * product number, then sale round, then times bought.
 */
using System.Collections.Generic;

//---------------------------------------------------------------------------
/**
 *	@file	PlayerData.LastPlayAndPurchases.cs
 *	@brief	保存データのうちショップの分: 最後に遊んだステージ、ジェムで買った商品の回数
 */
//---------------------------------------------------------------------------
public partial class PlayerData
{
	/**	最後に遊んだシリーズとレベル	*/
	public Def.SERIES LastPlaySeries { get; set; }
	/// <summary>
	/// PlayerData.LastPlayLevelCount counts consecutive losses on this same series and level.
	/// </summary>
	public int LastPlayLevel { get; set; }
	/**	ジェムで買った商品の回数(商品の番号 → 何回目の販売か → 買った回数)	*/
	public Dictionary<int, Dictionary<int, int>> PurchaseItemCount { get; set; } = new Dictionary<int, Dictionary<int, int>>();
}
