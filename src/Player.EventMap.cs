/*
 * Player members for event maps: per-course stage and line status, clear and road-block data,
 * received accessories, and lists the map screen fills for unlock effects. GetEventMapData is the
 * shared lookup: it finds the event record under Data.CurrentSeries, then the course. Getters fall
 * back to LOCK, 0, null or false when either step is missing. Setters write only into an existing
 * course record and never create one. CurrentMapData chooses between the event path and the plain
 * series map, and the road-block getters build on it.
 */
using System.Collections.Generic;

//---------------------------------------------------------------------------
/**
 *	@file	Player.EventMap.cs
 *	@brief	プレイヤーのうちイベントマップの分: ステージ・ラインの開放状態、アクセサリ、
 *			マップ画面が開放の演出に使う一時のリスト
 */
//---------------------------------------------------------------------------
public partial class Player
{
	/**	これから開くステージ / 開く道 / 開いた道 / アバターが歩くステージ / 開いておくステージ	*/
	public List<int> StageUnlockList = new List<int>();
	public List<int> LineOpenList = new List<int>();
	public List<int> LineUnlockList = new List<int>();
	public List<int> AvatarMoveList = new List<int>();
	public List<int> StageOpenList = new List<int>();
	/**	この画面で開いたロードブロックのステージ	*/
	public List<int> UnlockedRBList = new List<int>();

	// イベントのコースの記録(無ければ null)
	protected PlayerMapData GetEventMapData(int a_eventID, short a_courseID)
	{
		PlayerEventData eventData;
		PlayerMapData mapData;
		// A failed lookup and a stored null event record both yield null.
		if (!Data.GetMapData(Data.CurrentSeries, a_eventID, out eventData) || eventData == null)
		{
			return null;
		}
		return eventData.CourseData.TryGetValue(a_courseID, out mapData) ? mapData : null;
	}

	/**	今のイベントのコースの次のロードブロックのレベル	*/
	public int NextRoadBlockLevel
	{
		get
		{
			PlayerEventData eventData;
			if (!Data.GetMapData(Data.CurrentSeries, Data.CurrentEventID, out eventData) || eventData == null)
			{
				return 0;
			}
			// The course is the event's current CourseID.
			PlayerMapData mapData = GetEventMapData(Data.CurrentEventID, eventData.CourseID);
			return mapData != null ? mapData.NextRoadBlockLevel : 0;
		}
	}

	/**	ステージの開放状態。記録が無ければクリア記録、遊べる最大レベルの順で決める	*/
	public STAGE_STATUS GetStageStatus(Def.SERIES a_series, int a_eventID, short a_courseID, int a_stageNo)
	{
		PlayerMapData mapData = GetEventMapData(a_eventID, a_courseID);
		if (mapData == null)
		{
			return STAGE_STATUS.LOCK;
		}
		STAGE_STATUS status;
		// A stored status wins, then a clear record gives CLEAR, then the course's playable level
		// decides. Example with no stored status, no clear and PlayableMaxLevel 50: stage 40 is
		// UNLOCK and stage 51 is LOCK.
		if (mapData.StageStatus.TryGetValue(a_stageNo, out status))
		{
			return status;
		}
		if (mapData.GetClearData(a_stageNo) != null)
		{
			return STAGE_STATUS.CLEAR;
		}
		return (a_stageNo <= mapData.PlayableMaxLevel) ? STAGE_STATUS.UNLOCK : STAGE_STATUS.LOCK;
	}

	/**	ステージの開放状態を記録する	*/
	public void SetStageStatus(Def.SERIES a_series, int a_eventID, short a_courseID, int a_stageNo, STAGE_STATUS a_status)
	{
		PlayerMapData mapData = GetEventMapData(a_eventID, a_courseID);
		if (mapData != null)
		{
			// Nothing is written when the course record is missing.
			mapData.StageStatus[a_stageNo] = a_status;
		}
	}

	/**	今のイベント・コースのステージの開放状態を記録する	*/
	public void SetStageStatus(Def.SERIES a_series, int a_eventID, int a_stageNo, STAGE_STATUS a_status)
	{
		PlayerEventData eventData;
		if (Data.GetMapData(a_series, a_eventID, out eventData) && eventData != null)
		{
			// Uses the event's current CourseID; nothing happens when the event record is missing.
			SetStageStatus(a_series, a_eventID, eventData.CourseID, a_stageNo, a_status);
		}
	}

	/**	イベントでないマップのラインの開放状態(記録を持たないのでロック)	*/
	public STAGE_STATUS GetLineStatus(Def.SERIES a_series, int a_stageNo)
	{
		return STAGE_STATUS.LOCK;
	}

	/**	ライン(ステージへの道)の開放状態(記録が無ければロック)	*/
	public STAGE_STATUS GetLineStatus(int a_eventID, short a_courseID, int a_stageNo)
	{
		PlayerMapData mapData = GetEventMapData(a_eventID, a_courseID);
		STAGE_STATUS status;
		// Only stored entries count here; unlike GetStageStatus there is no fallback to clear
		// data.
		if (mapData != null && mapData.LineStatus.TryGetValue(a_stageNo, out status))
		{
			return status;
		}
		return STAGE_STATUS.LOCK;
	}

	/**	ラインの開放状態を記録する	*/
	public void SetLineStatus(int a_eventID, short a_courseID, int a_stageNo, STAGE_STATUS a_status)
	{
		PlayerMapData mapData = GetEventMapData(a_eventID, a_courseID);
		if (mapData != null)
		{
			mapData.LineStatus[a_stageNo] = a_status;
		}
	}

	/**	開いたことを知らせるステージを記録する	*/
	public void SetOpenNoticeLevel(Def.SERIES a_series, int a_eventID, short a_courseID, int a_stageNo)
	{
		PlayerMapData mapData = GetEventMapData(a_eventID, a_courseID);
		if (mapData != null)
		{
			mapData.OpenNoticeLevel = a_stageNo;
		}
	}

	/**	イベントのステージのクリア記録(無ければ false)	*/
	public bool GetStageClearData(Def.SERIES a_series, int a_eventID, short a_courseID, int a_stageNo, out PlayerClearData a_data)
	{
		PlayerMapData mapData = GetEventMapData(a_eventID, a_courseID);
		// a_data is assigned on every path and is null when the course record is missing.
		a_data = (mapData != null) ? mapData.GetClearData(a_stageNo) : null;
		return a_data != null;
	}

	/**	マップ(シリーズごとのステージ)でクリアしたステージの数	*/
	public int TotalClearStage
	{
		get
		{
			int num = 0;
			// Counts only the entries in Data.StageClearData, one per cleared stage per series;
			// clears held in event course records are not included.
			foreach (Dictionary<int, PlayerClearData> stages in Data.StageClearData.Values)
			{
				num += stages.Count;
			}
			return num;
		}
	}

	/**	アクセサリを受け取ったか(0 は受け取り不要なので常に true)	*/
	public bool IsAccessoryUnlock(int a_accessoryID)
	{
		return a_accessoryID == 0 || Data.UnlockedAccessory.Contains(a_accessoryID);
	}

	/**	アクセサリを受け取った記録を付ける	*/
	public void UnlockAccessory(int a_accessoryID)
	{
		// The Contains check keeps an id from being recorded twice.
		if (!Data.UnlockedAccessory.Contains(a_accessoryID))
		{
			Data.UnlockedAccessory.Add(a_accessoryID);
		}
	}

	/**	受け取った贈り物(贈り物のキー → 贈り物)	*/
	public Dictionary<string, GiftItem> Gifts = new Dictionary<string, GiftItem>();

	/**	今のレベル(今のシリーズの遊べる最大レベル)	*/
	public int Level
	{
		get { return PlayableMaxLevel; }
	}

	/**	今のマップの記録: イベントなら今のイベントのコースの記録(無ければ null)、ほかはシリーズのマップの記録	*/
	public PlayerMapData CurrentMapData
	{
		get
		{
			PlayerMapData mapData;
			// Only SM_EV takes the event path; any other series reads its map through the
			// two-argument GetMapData.
			if (Data.CurrentSeries == Def.SERIES.SM_EV)
			{
				PlayerEventData eventData;
				if (!Data.GetMapData(Data.CurrentSeries, Data.CurrentEventID, out eventData) || eventData == null)
				{
					return null;
				}
				return GetEventMapData(Data.CurrentEventID, eventData.CourseID);
			}
			Data.GetMapData(Data.CurrentSeries, out mapData);
			return mapData;
		}
	}

	/**	今のマップでたどり着いたロードブロックのレベルとその時刻(記録が無ければ 0 と最小の時刻)	*/
	public int RoadBlockReachLevel
	{
		get
		{
			PlayerMapData mapData = CurrentMapData;
			return mapData != null ? mapData.RoadBlockReachLevel : 0;
		}
	}

	public System.DateTime RoadBlockReachTime
	{
		get
		{
			PlayerMapData mapData = CurrentMapData;
			// DateTime.MinValue stands for no record, which compares earlier than any real time.
			return mapData != null ? mapData.RoadBlockReachTime : System.DateTime.MinValue;
		}
	}

	/**	ロードブロックのチケットの数	*/
	public int RoadBlockTicket
	{
		get { return GetItemCount(Def.ITEM_CATEGORY.CONSUME, (int)Def.CONSUME_ID.ROADBLOCK_TICKET); }
	}

	/**	ロードブロックのチケットを a_num 使う(0 より減らない)	*/
	public void SubRoadBlockTicket(int a_num)
	{
		// For example, 2 tickets and using 3 leaves 0.
		SetItemCount(Def.ITEM_CATEGORY.CONSUME, (int)Def.CONSUME_ID.ROADBLOCK_TICKET, System.Math.Max(0, RoadBlockTicket - a_num));
	}

	/**	シリーズのロードブロックの鍵の数	*/
	public int GetRoadBlockKey(Def.SERIES a_series)
	{
		Def.CONSUME_ID id;
		switch (a_series)
		{
		// Five series have their own key item; any other series, SM_EV included, uses the generic
		// ROADBLOCK_KEY.
		case Def.SERIES.SM_R: id = Def.CONSUME_ID.ROADBLOCK_KEY_R; break;
		case Def.SERIES.SM_S: id = Def.CONSUME_ID.ROADBLOCK_KEY_S; break;
		case Def.SERIES.SM_SS: id = Def.CONSUME_ID.ROADBLOCK_KEY_SS; break;
		case Def.SERIES.SM_STARS: id = Def.CONSUME_ID.ROADBLOCK_KEY_STARS; break;
		case Def.SERIES.SM_GF00: id = Def.CONSUME_ID.ROADBLOCK_KEY_GF00; break;
		default: id = Def.CONSUME_ID.ROADBLOCK_KEY; break;
		}
		return GetItemCount(Def.ITEM_CATEGORY.CONSUME, (int)id);
	}

	/**	友達 a_uuid にロードブロックの助けを頼んだ時刻を今にする	*/
	public void UpdateRoadBlockRequest(int a_uuid)
	{
		PlayerSendData data;
		if (!SendInfo.TryGetValue(a_uuid, out data))
		{
			// A send record is created for a friend not yet in SendInfo, so the time lands in the
			// saved data.
			data = new PlayerSendData();
			data.UUID = a_uuid;
			SendInfo[a_uuid] = data;
		}
		// DateTime.Now is local time.
		data.LastRoadBlockRequestTime = System.DateTime.Now;
	}
}
