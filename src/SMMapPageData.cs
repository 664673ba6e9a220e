/*
 * Holds a map page's settings in sorted dictionaries keyed by MakeKey strings or by course, star
 * count or total, and reads or writes them as one flat binary stream. The dictionary Add methods
 * overwrite on equal keys, so the last record with a key wins. UpdateMapPageData merges another
 * page's maps, road blocks, chapters and stages over this one's. Daily events, rewards and bingo
 * stages take no part in that merge, and rewards and bingo stages take no part in the stream.
 */
using System.Collections.Generic;
using System.Linq;

//---------------------------------------------------------------------------
/**
 *	@file	SMMapPageData.cs
 *	@brief	マップページのデータ(マップ、ロードブロック、チャプター、ステージ、報酬)。
 *			ファイル名を渡すとアプリ内リソースから読む。バイナリは シリーズ(int)、
 *			最大メイン(int)、最大サブ(int)、その後 マップ、ロードブロック、チャプター、
 *			ステージ、デイリーイベントの各リストを 数(int) と中身の順で並べる
 */
//---------------------------------------------------------------------------
public class SMMapPageData
{
	public Def.SERIES Series = Def.SERIES.SM_FIRST;
	public int MaxMainStageNum = 0;
	public int MaxSubStageNum = 0;

	/// <summary>
	/// Keyed by course, and the sorted order makes Serialize write maps by ascending course.
	/// </summary>
	public SortedDictionary<int, SMMapSetting> MapDataList = new SortedDictionary<int, SMMapSetting>();
	public SortedDictionary<string, SMRoadBlockSetting> RoadBlockDataList = new SortedDictionary<string, SMRoadBlockSetting>();
	public SortedDictionary<string, SMChapterSetting> ChapterDataList = new SortedDictionary<string, SMChapterSetting>();
	public SortedDictionary<string, SMMapStageSetting> MapStageDataList = new SortedDictionary<string, SMMapStageSetting>();
	/// <summary>
	/// A plain list, so duplicates are kept and written back in the order they were added.
	/// </summary>
	public List<SMDailyEventSetting> DailyEventDataList = new List<SMDailyEventSetting>();
	/**	★の数 → ★報酬	*/
	public SortedDictionary<int, SMEventStarRewardSetting> MapStarRewardList = new SortedDictionary<int, SMEventStarRewardSetting>();
	/**	合計数 → 報酬	*/
	public SortedDictionary<int, SMEventRewardSetting> EventRewardList = new SortedDictionary<int, SMEventRewardSetting>();
	/// <summary>
	/// Keyed by MakeKey like the stages, but filled only through AddBingoStageData, not by
	/// Deserialize.
	/// </summary>
	public SortedDictionary<string, SMEventBingoStageSetting> BingoStageList = new SortedDictionary<string, SMEventBingoStageSetting>();

	public SMMapPageData()
	{
	}

	// アプリ内リソースから読む
	public SMMapPageData(string a_filename)
	{
		// The reader is disposed even if Deserialize throws midway, which leaves this object
		// partly filled.
		using (JALTAROBinaryReader reader = new JALTAROResourceBinaryReader(a_filename))
		{
			Deserialize(reader);
		}
	}

	// ステージ、チャプターのキー(コース_メイン_サブ)
	public static string MakeKey(int a_main, int a_sub, int a_course)
	{
		// MakeKey(12, 3, 1) gives 001_0012_03; the zero padding makes string order follow course,
		// then main, then sub, as long as each number fits its width.
		return a_course.ToString("D3") + "_" + a_main.ToString("D4") + "_" + a_sub.ToString("D2");
	}

	// コースのマップ
	public SMMapSetting GetMap(int a_course = 0)
	{
		SMMapSetting ret;
		if (MapDataList.TryGetValue(a_course, out ret))
		{
			return ret;
		}
		return null;
	}

	public virtual SMMapStageSetting GetMapStage(int a_main, int a_sub, int a_course = 0)
	{
		SMMapStageSetting ret;
		if (MapStageDataList.TryGetValue(MakeKey(a_main, a_sub, a_course), out ret))
		{
			return ret;
		}
		return null;
	}

	public virtual SMChapterSetting GetChapter(int a_main, int a_sub, int a_course = 0)
	{
		SMChapterSetting ret;
		if (ChapterDataList.TryGetValue(MakeKey(a_main, a_sub, a_course), out ret))
		{
			return ret;
		}
		return null;
	}

	public virtual SMChapterSetting GetChapterSearch(int a_main, int a_course = 0)
	{
		// Treats a chapter's mStageNo and mSubNo as the first and last main stage it covers, so a
		// chapter stored as 1 and 20 matches main 15; the first match in key order wins.
		foreach (SMChapterSetting chapter in ChapterDataList.Values)
		{
			if (chapter.mCourseNo == a_course && chapter.mStageNo <= a_main && a_main <= chapter.mSubNo)
			{
				return chapter;
			}
		}
		return null;
	}

	public virtual SMRoadBlockSetting GetRoadBlock(int a_main, int a_sub, int a_course = 0)
	{
		SMRoadBlockSetting ret;
		if (RoadBlockDataList.TryGetValue(MakeKey(a_main, a_sub, a_course), out ret))
		{
			return ret;
		}
		return null;
	}

	// ロードブロックの番号(RoadBlockLevel)から
	public SMRoadBlockSetting GetRoadBlockByRBNo(int a_rbNo, int a_course = 0)
	{
		foreach (SMRoadBlockSetting road in RoadBlockDataList.Values)
		{
			// A linear scan over all road blocks, in which the first in key order with this course
			// and level wins.
			if (road.mCourseNo == a_course && road.RoadBlockLevel == a_rbNo)
			{
				return road;
			}
		}
		return null;
	}

	// コースのロードブロック全部
	public List<SMRoadBlockSetting> GetRoadBlockInCourse(int a_course)
	{
		// Builds a new list in key order on each call.
		return RoadBlockDataList.Values.Where((SMRoadBlockSetting x) => x.mCourseNo == a_course).ToList();
	}

	public void AddMapData(SMMapSetting a_data)
	{
		// Uses assignment, not Add, so a second map for the same course replaces the first.
		MapDataList[a_data.mCourseNo] = a_data;
	}

	public void AddRoadBlockData(SMRoadBlockSetting a_data)
	{
		RoadBlockDataList[MakeKey(a_data.mStageNo, a_data.mSubNo, a_data.mCourseNo)] = a_data;
	}

	public void AddChapterData(SMChapterSetting a_data)
	{
		ChapterDataList[MakeKey(a_data.mStageNo, a_data.mSubNo, a_data.mCourseNo)] = a_data;
	}

	public void AddMapStageData(SMMapStageSetting a_data)
	{
		MapStageDataList[MakeKey(a_data.mStageNo, a_data.mSubNo, a_data.mCourseNo)] = a_data;
	}

	public void AddDailyEventData(SMDailyEventSetting a_data)
	{
		DailyEventDataList.Add(a_data);
	}

	public void AddStarRewardData(SMEventStarRewardSetting a_data)
	{
		// Keyed by StarNum, so of two rewards with the same star count only the last is kept.
		MapStarRewardList[a_data.StarNum] = a_data;
	}

	public void AddEventRewardData(SMEventRewardSetting a_data)
	{
		EventRewardList[a_data.TotalNum] = a_data;
	}

	public void AddBingoStageData(SMEventBingoStageSetting a_data)
	{
		BingoStageList[MakeKey(a_data.mStageNo, a_data.mSubNo, a_data.mCourseNo)] = a_data;
	}

	// aUpdate のマップ、ロードブロック、チャプター、ステージで aCurrent を上書きする
	public static void UpdateMapPageData(SMMapPageData aCurrent, SMMapPageData aUpdate)
	{
		// Series and the stage maxima are taken from aUpdate unconditionally.
		aCurrent.Series = aUpdate.Series;
		aCurrent.MaxMainStageNum = aUpdate.MaxMainStageNum;
		aCurrent.MaxSubStageNum = aUpdate.MaxSubStageNum;
		// Entries from aUpdate replace those with equal keys, and entries found only in aCurrent
		// stay.
		foreach (SMMapSetting data in aUpdate.MapDataList.Values)
		{
			aCurrent.AddMapData(data);
		}
		foreach (SMRoadBlockSetting data in aUpdate.RoadBlockDataList.Values)
		{
			aCurrent.AddRoadBlockData(data);
		}
		foreach (SMChapterSetting data in aUpdate.ChapterDataList.Values)
		{
			aCurrent.AddChapterData(data);
		}
		foreach (SMMapStageSetting data in aUpdate.MapStageDataList.Values)
		{
			aCurrent.AddMapStageData(data);
		}
	}

	public virtual void Serialize(JALTAROFileBinaryWriter sw)
	{
		sw.WriteInt((int)Series);
		sw.WriteInt(MaxMainStageNum);
		sw.WriteInt(MaxSubStageNum);
		// Each list is preceded by its count, so Deserialize knows how many records follow.
		sw.WriteInt(MapDataList.Count);
		foreach (SMMapSetting data in MapDataList.Values)
		{
			data.Serialize(sw);
		}
		sw.WriteInt(RoadBlockDataList.Count);
		foreach (SMRoadBlockSetting data in RoadBlockDataList.Values)
		{
			data.Serialize(sw);
		}
		sw.WriteInt(ChapterDataList.Count);
		foreach (SMChapterSetting data in ChapterDataList.Values)
		{
			data.Serialize(sw);
		}
		sw.WriteInt(MapStageDataList.Count);
		foreach (SMMapStageSetting data in MapStageDataList.Values)
		{
			data.Serialize(sw);
		}
		sw.WriteInt(DailyEventDataList.Count);
		foreach (SMDailyEventSetting data in DailyEventDataList)
		{
			data.Serialize(sw);
		}
	}

	public virtual void Deserialize(JALTAROBinaryReader a_reader)
	{
		// Series comes first because every record below is given it via SetSeries before its own
		// fields are read.
		Series = (Def.SERIES)a_reader.ReadInt();
		MaxMainStageNum = a_reader.ReadInt();
		MaxSubStageNum = a_reader.ReadInt();
		int length = a_reader.ReadInt();
		for (int i = 0; i < length; i++)
		{
			SMMapSetting data = new SMMapSetting();
			data.SetSeries(Series);
			data.Deserialize(a_reader);
			// Records with equal keys collapse, so fewer entries than length may be held, and a
			// later Serialize then writes fewer.
			AddMapData(data);
		}
		length = a_reader.ReadInt();
		for (int i = 0; i < length; i++)
		{
			// Creates base SMRoadBlockSetting records, so only the base road block fields are read
			// from this stream.
			SMRoadBlockSetting data = new SMRoadBlockSetting();
			data.SetSeries(Series);
			data.Deserialize(a_reader);
			AddRoadBlockData(data);
		}
		length = a_reader.ReadInt();
		for (int i = 0; i < length; i++)
		{
			SMChapterSetting data = new SMChapterSetting();
			data.SetSeries(Series);
			data.Deserialize(a_reader);
			AddChapterData(data);
		}
		length = a_reader.ReadInt();
		for (int i = 0; i < length; i++)
		{
			SMMapStageSetting data = new SMMapStageSetting();
			data.SetSeries(Series);
			data.Deserialize(a_reader);
			AddMapStageData(data);
		}
		length = a_reader.ReadInt();
		for (int i = 0; i < length; i++)
		{
			SMDailyEventSetting data = new SMDailyEventSetting();
			data.SetSeries(Series);
			data.Deserialize(a_reader);
			// Daily events are appended, so reading into an object that already holds some adds to
			// them.
			AddDailyEventData(data);
		}
	}
}
