/*
 * Keeps PlayerData's per-event records in two dictionaries: records for current events keyed by
 * int, and records for past events keyed by short. The getters look a record up by event ID. The
 * setters store by indexer, so a second call with the same ID replaces the earlier record.
 */
using System.Collections.Generic;

//---------------------------------------------------------------------------
/**
 *	@file	PlayerData.EventRecords.cs
 *	@brief	保存データのうちイベントマップの分: 今のイベント、イベントごとの記録、受け取ったアクセサリ
 */
//---------------------------------------------------------------------------
public partial class PlayerData
{
	/**	今遊んでいるイベント	*/
	public int CurrentEventID { get; set; }
	/**	受け取ったアクセサリの番号	*/
	public List<int> UnlockedAccessory { get; set; } = new List<int>();
	/**	イベント番号 → イベントの記録(バイナリで保存する PlayerEventData)	*/
	public Dictionary<int, PlayerEventData> mEventData = new Dictionary<int, PlayerEventData>();

	/**	イベントの記録(無ければ a_data は null で false)。a_series は呼び出し側の指定のまま受ける	*/
	public bool GetMapData(Def.SERIES a_series, int a_eventID, out PlayerEventData a_data)
	{
		// The lookup uses only a_eventID. On a miss a_data is left null and the result is false.
		return mEventData.TryGetValue(a_eventID, out a_data);
	}

	/**	イベント番号 → 過去のイベントの記録	*/
	public Dictionary<short, PlayerOldEventData> mOldEventData = new Dictionary<short, PlayerOldEventData>();

	/**	過去のイベントの記録(無ければ新しく作って false)	*/
	public bool GetOldEventData(short a_eventID, out PlayerOldEventData a_data)
	{
		if (mOldEventData.TryGetValue(a_eventID, out a_data))
		{
			return true;
		}
		// On a miss a new record with the requested ID is returned, but it is not added to
		// mOldEventData. Changes to it are kept only if the caller passes it to SetOldEventData.
		a_data = new PlayerOldEventData();
		a_data.EventID = a_eventID;
		return false;
	}

	/**	過去のイベントの記録を置く	*/
	public void SetOldEventData(short a_eventID, PlayerOldEventData a_data)
	{
		// Adds the record or replaces one already stored under the same ID.
		mOldEventData[a_eventID] = a_data;
	}

	/**	イベントの記録を置く	*/
	public void SetMapData(int a_eventID, PlayerEventData a_data)
	{
		mEventData[a_eventID] = a_data;
	}
}
