/*
 * Holds the start and end of a chance setting's period; ChanceInfo refers to one through its
 * Common property.
 */
using System;

//---------------------------------------------------------------------------
/**
 *	@file	ChanceCommInfo.cs
 *	@brief	チャンスの設定(SegmentProfile.ChanceList の1件)の共通部分: 期間
 */
//---------------------------------------------------------------------------
public class ChanceCommInfo
{
	/**	期間の始めと終わり	*/
	public DateTime StartTime { get; set; }
	public DateTime EndTime { get; set; }
}
