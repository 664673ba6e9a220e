/*
 * Keeps the events in session in a dictionary keyed by event ID. Each entry is built from an event
 * setting's ID and its map atlas key.
 */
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

	/**	イベントを開催中に加える(バナーはマップのアトラスにある)。もう有れば何もしない	*/
	public void Entry(SMEventSetting a_setting)
	{
		// The first entry for an ID wins. A later call with the same ID but another atlas key is
		// ignored.
		if (!InSessionEventList.ContainsKey(a_setting.EventID))
		{
			InSessionEventList.Add(a_setting.EventID, new SMSeasonEventSetting { EventID = a_setting.EventID, BannerAtlas = a_setting.MapAtlasKey });
		}
	}
}
