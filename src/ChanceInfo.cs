using System.Collections.Generic;

//---------------------------------------------------------------------------
/**
 *	@file	ChanceInfo.cs
 *	@brief	ユーザーの区分ごとのチャンスの設定(SegmentProfile.ChanceList の1件)
 */
//---------------------------------------------------------------------------
public class ChanceInfo
{
	/**	期間	*/
	public ChanceCommInfo Common { get; set; }
	/**	チャンスの種類ごとの設定(無ければ null)	*/
	public List<ChanceData> Data { get; set; }
}
