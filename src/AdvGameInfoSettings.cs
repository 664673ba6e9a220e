/*
 * Holds the adventure mode's play period and each event's period, all as UNIX seconds, with
 * end_time 0 meaning no end.
 */
using System.Collections.Generic;

//------------------------------------------------------------------------------
/**
	@file	AdvGameInfoSettings.cs
	@brief	アドベンチャーモードを遊べる期間と開催中のイベント(ゲーム設定の答えの一部)。
			時刻は UNIX 時間(秒)。end_time 0 は期限なし
*/
//------------------------------------------------------------------------------
public class AdvGameInfoSettings
{
	//--- アドベンチャーのイベント一つの開催期間 ---
	public class AdvEventTerm
	{
		public int event_id { get; set; }
		public long start_time { get; set; }
		public long end_time { get; set; }
		// GLA のイベントか
		public bool is_gla { get; set; }
	}

	public long start_time { get; set; }
	public long end_time { get; set; }
	public List<AdvEventTerm> events { get; set; }

	public AdvGameInfoSettings()
	{
		// The event list starts empty rather than null, so it can be looped over without a null
		// check.
		events = new List<AdvEventTerm>();
	}
}
