//------------------------------------------------------------------------------
/**
	@file	EventProfile.cs
	@brief	開催中のイベントの設定(GameMain.EventProfile で取得する)
*/
//------------------------------------------------------------------------------
public class EventProfile
{
	//--- 開催中のスペシャルデイリーイベント ---
	public class SDailyEventInfo
	{
		// 期間(UNIX 秒)、イベントの番号、遊び方のページ
		public long StartTime { get; set; }
		/// <summary>
		/// Uses the same UNIX-seconds scale as StartTime, so the pair can be compared directly with
		/// a current UNIX time.
		/// </summary>
		public long EndTime { get; set; }
		public int SpecialEventID { get; set; }
		/// <summary>
		/// A plain string; nothing here checks that it is set.
		/// </summary>
		public string HowToUrl { get; set; }
	}
	// 開催していなければ null
	public SDailyEventInfo SDailyEvent = null;
}
