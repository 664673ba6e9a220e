using System.Collections.Generic;

//---------------------------------------------------------------------------
/**
 *	@file	SMSeasonEventData.cs
 *	@brief	開催中のイベントの一覧(イベント番号 → 設定)
 */
//---------------------------------------------------------------------------
public class SMSeasonEventData
{
	public Dictionary<int, SMSeasonEventSetting> InSessionEventList = new Dictionary<int, SMSeasonEventSetting>();
}
