/*
 * Holds one event's map data on top of SMMapPageData: per-course lookups over the inherited stage,
 * road block and chapter lists, plus event-only parts such as the bingo map, character map,
 * labyrinth stages, course list and event setting. Deserialize fills everything from a binary
 * reader as a fixed sequence of counted blocks and single settings. Serialize writes the
 * event-only part after base.Serialize, and from the star reward block onward it writes the blocks
 * in the same order Deserialize reads them. UpdateEventPageData merges a newer instance into an
 * existing one.
 */
using System.Collections.Generic;
using System.Linq;

// ステージ情報等のデータ
public class SMEventPageData : SMMapPageData
{
	/// <summary>
	/// Set only in Deserialize, copied from EventSetting.EventID once that setting has been read.
	/// </summary>
	public int EventID;
	public SMEventSetting EventSetting;
	public SMEventBingoMapSetting BingoMapSetting;
	public SMEventCharacterMapSetting CharacterMapSetting;
	/// <summary>
	/// Keyed by mCourseNo through AddCourseData, so enumeration runs in ascending course order.
	/// </summary>
	public SortedDictionary<int, SMEventCourseSetting> EventCourseList = new SortedDictionary<int, SMEventCourseSetting>();
	/// <summary>
	/// Keyed by StageNo alone, so a later entry with the same StageNo replaces an earlier one even
	/// when its course differs.
	/// </summary>
	public SortedDictionary<int, SMEventLabyrinthStageSetting> LabyrinthStageList = new SortedDictionary<int, SMEventLabyrinthStageSetting>();

	public SMEventPageData() {}

	public SMEventPageData(string a_filename) :
		base(a_filename)
	{}

	/// <summary>
	/// Returns a new list that is empty when no stage has this course; the order follows the
	/// enumeration order of MapStageDataList.Values.
	/// </summary>
	public List<SMMapStageSetting> GetMapStages(int a_course)
	{
		List<SMMapStageSetting> ret = new List<SMMapStageSetting>();
		List<SMMapStageSetting> all = new List<SMMapStageSetting>(MapStageDataList.Values);
		for(int i = 0;i < all.Count; ++i)
		{
			if(all[i].mCourseNo == a_course)
			{
				ret.Add(all[i]);
			}
		}
		return ret;
	}

	public List<SMRoadBlockSetting> GetRoadBlocks(int a_course)
	{
		List<SMRoadBlockSetting> ret = new List<SMRoadBlockSetting>();
		List<SMRoadBlockSetting> all = new List<SMRoadBlockSetting>(RoadBlockDataList.Values);
		// Sorts ascending by RoadBlockID, so the blocks come back in ID order, e.g. IDs 7, 2, 5
		// become 2, 5, 7.
		all.Sort ((SMRoadBlockSetting a, SMRoadBlockSetting b) => {return a.RoadBlockID - b.RoadBlockID;});
		for(int i = 0;i < all.Count; ++i)
		{
			if(all[i].mCourseNo == a_course)
			{
				ret.Add(all[i]);
			}
		}
		return ret;
	}

	/// <summary>
	/// Multiplies the stars per stage by the course's stage count, e.g. a_star 3 and StageNum 20
	/// give 60. The indexer throws KeyNotFoundException when the course is missing.
	/// </summary>
	public int GetCourseTotalStars(short a_course, int a_star)
	{
		SMEventCourseSetting data = EventCourseList[a_course];
		return a_star * data.StageNum;
	}

	/// <summary>
	/// Converts each stage of the course from GetMapStages into a single number through
	/// Def.GetStageNo, keeping the same order.
	/// </summary>
	public List<int> GetMapStageNo(int a_course)
	{
		List<int> ret = new List<int>();
		List<SMMapStageSetting> stages = GetMapStages(a_course);
		for(int p = 0;p < stages.Count; ++p)
		{
			ret.Add(Def.GetStageNo(stages[p].mStageNo,stages[p].mSubNo));
		}
		return ret;
	}

	/// <summary>
	/// Looks up the exact key built by MakeKey and returns null on a miss instead of throwing.
	/// </summary>
	public override SMMapStageSetting GetMapStage(int a_main, int a_sub, int a_course=0)
	{
		string key = MakeKey(a_main, a_sub, a_course);
		SMMapStageSetting result;
		if(MapStageDataList.TryGetValue(key,out result))
		{
			return result;
		}
		return null;
	}

	public override SMChapterSetting GetChapter(int a_main, int a_sub, int a_course=0)
	{
		string key = MakeKey(a_main, a_sub, a_course);
		SMChapterSetting result;
		if(ChapterDataList.TryGetValue(key,out result))
		{
			return result;
		}
		return null;
	}

	/// <summary>
	/// Treats a chapter's mStageNo and mSubNo as an inclusive range of main stage numbers. For a
	/// chapter with 1 and 10, a_main 5 matches. The first match in enumeration order wins.
	/// </summary>
	public override SMChapterSetting GetChapterSearch(int a_main, int a_course=0)
	{
		foreach(var chapter in ChapterDataList)
		{
			if(chapter.Value.mCourseNo != a_course)
			{
				continue;
			}
			if(chapter.Value.mStageNo <= a_main && a_main <= chapter.Value.mSubNo)
			{
				return chapter.Value;
			}
		}
		return null;
	}

	/// <summary>
	/// Scans linearly for an exact main, sub and course match instead of using a key, and returns
	/// null if nothing matches.
	/// </summary>
	public override SMRoadBlockSetting GetRoadBlock(int a_main, int a_sub, int a_course=0)
	{
		foreach(var road in RoadBlockDataList)
		{
			if(road.Value.mCourseNo != a_course)
			{
				continue;
			}
			if(road.Value.mStageNo == a_main && a_sub == road.Value.mSubNo)
			{
				return road.Value;
			}
		}
		return null;
	}

	/// <summary>
	/// Searches by course and stage fields, because the dictionary key (StageNo) does not include
	/// the course.
	/// </summary>
	public SMEventLabyrinthStageSetting GetLabyrinthStageSetting(int a_main, int a_sub, int a_course)
	{
		foreach(var road in LabyrinthStageList)
		{
			if(road.Value.mCourseNo != a_course)
			{
				continue;
			}
			if(road.Value.mStageNo == a_main && a_sub == road.Value.mSubNo)
			{
				return road.Value;
			}
		}
		return null;
	}

	// イベント用のデモリストを作成する
	public List<int> GetDemoList()
	{
		// Entries that are empty or the literal "NULL" are skipped, and int.Parse throws on any
		// other non-numeric text. Per stage, the select demo is added before the clear demo, and
		// duplicates are kept.
		List<int> ret = new List<int>();
		List<SMMapStageSetting> stages = new List<SMMapStageSetting>(MapStageDataList.Values);
		for(int i=0;i<stages.Count;++i)
		{
			SMMapStageSetting data = stages[i];
			// ステージ選択デモ
			if( !string.IsNullOrEmpty( data.StageSelectDemo )
			   && data.StageSelectDemo != "NULL" )
			{
				int stageDemoNo = int.Parse(data.StageSelectDemo);
				ret.Add(stageDemoNo);
			}
			// ステージクリアデモ
			if( !string.IsNullOrEmpty( data.ClearDemo )
			   && data.ClearDemo != "NULL" )
			{
				int clearDemoNo = int.Parse(data.ClearDemo);
				ret.Add(clearDemoNo);
			}
		}
		return ret;
	}

	/*
	 *	Serialize/Deserialize
	 */
	// シリアライズ（Write）メソッド
	public override void Serialize(JALTAROFileBinaryWriter sw)
	{
		// The base data is written first, so the event-only blocks follow it in the stream.
		base.Serialize(sw);
		// スターレコードリスト
		sw.WriteInt(MapStarRewardList.Count);
		// Keys are sorted so entries are written in ascending key order.
		List<int> keys1 = MapStarRewardList.Keys.ToList();
		keys1.Sort();
		foreach(int data_no in keys1)
		{
			SMEventStarRewardSetting data = MapStarRewardList[data_no];
			data.Serialize(sw);
		}
		// ビンゴマップ
		if(BingoMapSetting == null) {
			// Deserialize always reads one bingo map block, so a null setting is replaced with a
			// default one to keep the stream aligned.
			BingoMapSetting = new SMEventBingoMapSetting();
		}
		BingoMapSetting.Serialize(sw);
		// イベント報酬リスト
		sw.WriteInt(EventRewardList.Count);
		List<int> keys2 = EventRewardList.Keys.ToList();
		keys2.Sort();
		foreach(int data_no in keys2)
		{
			SMEventRewardSetting data = EventRewardList[data_no];
			data.Serialize(sw);
		}
		// ビンゴステージリスト
		sw.WriteInt(BingoStageList.Count);
		List<string> keys3 = BingoStageList.Keys.ToList();
		keys3.Sort();
		foreach(string data_no in keys3)
		{
			SMEventBingoStageSetting data = BingoStageList[data_no];
			data.Serialize(sw);
		}
		// キャラクタマップ
		if(CharacterMapSetting == null)
		{
			// As with the bingo map, an empty default is written because the reader always expects
			// this block.
			CharacterMapSetting = new SMEventCharacterMapSetting();
		}
		CharacterMapSetting.Serialize(sw);
		// ラビリンスステージリスト
		sw.WriteInt(LabyrinthStageList.Count);
		List<int> keys4 = LabyrinthStageList.Keys.ToList();
		keys4.Sort();
		foreach(int data_no in keys4)
		{
			SMEventLabyrinthStageSetting data = LabyrinthStageList[data_no];
			data.Serialize(sw);
		}
		// イベント対象
		EventSetting.Serialize(sw);
		// コーススタート
		sw.WriteInt(EventCourseList.Count);
		// keys1 is reused here for the course keys.
		keys1 = EventCourseList.Keys.ToList();
		keys1.Sort();
		foreach(int data_no in keys1)
		{
			SMEventCourseSetting data = EventCourseList[data_no];
			data.Serialize(sw);
		}
	}
	
	// デシリアライズ（Read）メソッド
	public override void Deserialize(JALTAROBinaryReader a_reader)
	{
		// The header fields are read here directly rather than through base.Deserialize.
		Series = (Def.SERIES)a_reader.ReadInt();
		MaxMainStageNum = a_reader.ReadInt();
		MaxSubStageNum = a_reader.ReadInt();
		
		// マップ情報
		int length = a_reader.ReadInt();
		for(int i=0;i<length;++i)
		{
			SMEventMapSetting data = new SMEventMapSetting();
			// Series is set before Deserialize in every block, so each entry has it while it reads
			// its own fields.
			data.SetSeries(Series);
			data.Deserialize(a_reader);
			AddMapData(data);
		}
		
		// ブロック情報
		length = a_reader.ReadInt();
		for(int i=0;i<length;++i)
		{
			SMEventRoadBlockSetting data = new SMEventRoadBlockSetting();
			data.SetSeries(Series);
			data.Deserialize(a_reader);
			AddRoadBlockData(data);
		}
		
		// チャプター情報
		length = a_reader.ReadInt();
		for(int i=0;i<length;++i)
		{
			SMEventChapterSetting data = new SMEventChapterSetting();
			data.SetSeries(Series);
			data.Deserialize(a_reader);
			AddChapterData(data);
		}
		
		// ステージ情報
		length = a_reader.ReadInt();
		for(int i=0;i<length;++i)
		{
			SMEventStageSetting data = new SMEventStageSetting();
			data.SetSeries(Series);
			data.Deserialize(a_reader);
			AddMapStageData(data);
		}
		
		// イベント情報
		length = a_reader.ReadInt();
		for(int i=0;i<length;++i)
		{
			SMDailyEventSetting data = new SMDailyEventSetting();
			data.SetSeries(Series);
			data.Deserialize(a_reader);
			AddDailyEventData(data);
		}
		
		// スターレコード報酬情報
		length = a_reader.ReadInt();
		for(int i=0;i<length;++i)
		{
			SMEventStarRewardSetting data = new SMEventStarRewardSetting();
			data.SetSeries(Series);
			data.Deserialize(a_reader);
			AddStarRewardData(data);
		}
		// ビンゴマップ情報
		BingoMapSetting = new SMEventBingoMapSetting();
		BingoMapSetting.Deserialize(a_reader);
		// イベントマップステージ報酬情報
		length = a_reader.ReadInt();
		for(int i=0;i<length;++i)
		{
			SMEventRewardSetting data = new SMEventRewardSetting();
			data.SetSeries(Series);
			data.Deserialize(a_reader);
			AddEventRewardData(data);
		}
		// ビンゴステージ情報
		length = a_reader.ReadInt();
		for(int i=0;i<length;++i)
		{
			SMEventBingoStageSetting data = new SMEventBingoStageSetting();
			data.SetSeries(Series);
			data.Deserialize(a_reader);
			AddBingoStageData(data);
		}
		// キャラクターマップ情報
		CharacterMapSetting = new SMEventCharacterMapSetting();
		CharacterMapSetting.Deserialize(a_reader);
		// ラビリンスクリア報酬情報
		length = a_reader.ReadInt();
		for(int i=0;i<length;++i)
		{
			SMEventLabyrinthStageSetting data = new SMEventLabyrinthStageSetting();
			data.SetSeries(Series);
			data.Deserialize(a_reader);
			AddLabyrinthStageData(data);
		}
		// イベント対象情報
		EventSetting = new SMEventSetting(0);
		EventSetting.Deserialize(a_reader);
		EventID = EventSetting.EventID;
		// コーススタート
		length = a_reader.ReadInt();
		for(int i=0;i<length;++i)
		{
			SMEventCourseSetting data = new SMEventCourseSetting();
			data.SetSeries(Series);
			data.Deserialize(a_reader);
			// The conversion needs EventSetting.EventType, so the event setting must come before
			// the course block in the stream.
			data.ConvertToEachEvent(EventSetting.EventType);
			AddCourseData(data);
		}
	}

	/// <summary>
	/// Inserts a new course or replaces the existing entry with the same mCourseNo.
	/// </summary>
	public void AddCourseData(SMEventCourseSetting a_data)
	{
		if(!EventCourseList.ContainsKey(a_data.mCourseNo))
		{
			EventCourseList.Add(a_data.mCourseNo,a_data);
		}
		else
		{
			EventCourseList[a_data.mCourseNo] = a_data;
		}
	}

	/// <summary>
	/// Copies the base map data across, replaces EventSetting by reference, and adds or replaces
	/// courses. Courses that exist only in aCurrent are kept.
	/// </summary>
	public static void UpdateEventPageData(SMEventPageData aCurrent, SMEventPageData aUpdate)
	{
		UpdateMapPageData(aCurrent, aUpdate);

		aCurrent.EventSetting = aUpdate.EventSetting;
		foreach(SMEventCourseSetting data in aUpdate.EventCourseList.Values)
		{
			aCurrent.AddCourseData(data);
		}
	}

	public void AddLabyrinthStageData(SMEventLabyrinthStageSetting a_data)
	{
		// Inserts a new entry or replaces the one with the same StageNo.
		if(!LabyrinthStageList.ContainsKey(a_data.StageNo))
		{
			LabyrinthStageList.Add(a_data.StageNo,a_data);
		}
		else
		{
			LabyrinthStageList[a_data.StageNo] = a_data;
		}
	}
}
