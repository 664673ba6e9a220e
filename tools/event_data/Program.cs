using System;
using System.IO;

//------------------------------------------------------------------------------
/**
	@file	Program.cs
	@brief	ラリー(イベント 1)、ラリー2(イベント 2)、スター(イベント 3)の最小のイベントデータを作る。
			SMEventPageData をコードで組み立て、SMEventPageData.Serialize で
			src/Data/Resources/Data/EventData_<番号>.bin に書く(4 ステージ、ステージ 3 の前にロードブロック、
			星 3/6/12 個の報酬)。使い方: dotnet run --project tools/event_data -- src/Data/Resources/Data
*/
//------------------------------------------------------------------------------
public static class Program
{
	static SMEventPageData Make(int id, Def.EVENT_TYPE type, string title)
	{
		SMEventPageData d = new SMEventPageData();
		d.Series = Def.SERIES.SM_EV;
		d.EventID = id;
		d.MaxMainStageNum = 4;
		d.MaxSubStageNum = 0;
		d.EventSetting = new SMEventSetting(id);
		d.EventSetting.EventType = type;
		d.EventSetting.Title = title;
		d.EventSetting.HudAtlasKey = "EVENTHUD_" + id;
		d.EventSetting.MapAtlasKey = "EVENTMAP_" + id;
		d.EventSetting.MapBackName = "null";
		d.EventSetting.MapEventTitle = "null";
		d.EventSetting.MapEventBGM = "null";
		d.BingoMapSetting = new SMEventBingoMapSetting();
		d.CharacterMapSetting = new SMEventCharacterMapSetting();
		SMEventMapSetting map = new SMEventMapSetting();
		map.mCourseNo = 0; map.AvailableMaxLevel = 4; map.ModuleMaxLevel = 4; map.ModuleMaxPageNum = 1;
		d.AddMapData(map);
		SMEventCourseSetting course = new SMEventCourseSetting();
		course.mCourseNo = 0; course.StageNum = 4;
		course.RouteAnimeKey = "MAP_PAGE_EV" + id + "_ANIMATION_0";
		course.SignAnimeKey = "MAP_EV" + id + "_SIGN";
		d.AddCourseData(course);
		for (short s = 1; s <= 4; s++)
		{
			SMEventStageSetting st = new SMEventStageSetting();
			st.mStageNo = s; st.mSubNo = 0; st.mCourseNo = 0; st.DisplayStageNo = s.ToString();
			d.AddMapStageData(st);
		}
		SMEventChapterSetting ch = new SMEventChapterSetting();
		ch.mStageNo = 1; ch.mSubNo = 4; ch.mCourseNo = 0;
		d.AddChapterData(ch);
		// road block before stage 3: opens with the key accessory (id*100+1), or gems/tickets/stars/friends
		SMEventRoadBlockSetting rb = new SMEventRoadBlockSetting();
		rb.RoadBlockID = 1; rb.RoadBlockLevel = 1; rb.mStageNo = 3; rb.mSubNo = 0; rb.mCourseNo = 0;
		rb.UnlockSD = 10; rb.UnlockTicket = 1; rb.UnlockStars = (type == Def.EVENT_TYPE.SM_STAR) ? 6 : 0; rb.UnlockFriends = 3;
		rb.UnlockAccessory = id * 100 + 1; rb.AccessoryIDOnOpened = id * 100 + 2;
		d.AddRoadBlockData(rb);
		int[] goals = { 3, 6, 12 };
		int[] gems = { 5, 10, 30 };
		for (int i = 0; i < goals.Length; i++)
		{
			SMEventStarRewardSetting sr = new SMEventStarRewardSetting();
			sr.StarNum = goals[i]; sr.Reward = id * 100 + 10 + i;
			d.AddStarRewardData(sr);
			SMEventRewardSetting er = new SMEventRewardSetting();
			er.TotalNum = goals[i]; er.RewardID = id * 100 + 10 + i;
			d.AddEventRewardData(er);
		}
		return d;
	}

	public static void Main(string[] args)
	{
		string dir = Path.GetFullPath(args.Length > 0 ? args[0] : "src/Data/Resources/Data");
		Write(dir, Make(1, Def.EVENT_TYPE.SM_RALLY, "Rally"));
		Write(dir, Make(2, Def.EVENT_TYPE.SM_RALLY2, "Rally2"));
		Write(dir, Make(3, Def.EVENT_TYPE.SM_STAR, "Star"));
	}

	static void Write(string dir, SMEventPageData d)
	{
		string path = Path.Combine(dir, "EventData_" + d.EventID + ".bin");
		using (JALTAROFileBinaryWriter w = new JALTAROFileBinaryWriter(path))
		{
			d.Serialize(w);
		}
		Console.WriteLine(path);
	}
}
