/*
 * Sale settings for one store product: IsEnable tests the Enable flag, and InTime compares the
 * current Unix time with the sale window.
 */
using System;

//------------------------------------------------------------------------------
/**
	@file	CampaignSaleEntry.cs
	@brief	課金の商品1つの販売設定(セグメント情報の一部)。
			販売するか、販売期間、表示順、バッジの画像番号、一覧に出す文を持つ。
*/
//------------------------------------------------------------------------------
public class CampaignSaleEntry
{
	// ストアの商品ID
	public string IapName = string.Empty;
	// 1 なら販売する
	public int Enable = 0;
	// 販売期間(UNIX 時刻、0 は期限なし)
	public long StartTime = 0;
	public long EndTime = 0;
	// 一覧の表示順
	public int ShowId = 0;
	// バッジの画像番号(0 はなし)
	public int ImageNo = 0;
	// 一覧に出す文
	public string Text = string.Empty;

	public bool IsEnable()
	{
		return Enable != 0;
	}

	// 今が販売期間の中か
	public bool InTime()
	{
		long now = DateTimeUtil.DateTimeToUnixTimeStamp(DateTime.Now, true);
		if (StartTime != 0 && now < StartTime)
		{
			return false;
		}
		// The end is exclusive and the start inclusive; with EndTime 1000, a time of 999 is in the
		// window but 1000 is not.
		if (EndTime != 0 && EndTime <= now)
		{
			return false;
		}
		return true;
	}
}
