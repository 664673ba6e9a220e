/*
 * Main builds each event's page with Make and hands it to Write. Write serializes the page, then
 * picks the route file and the four boards from the page's EventID and EventType alone. Make fills
 * one fixed layout and varies only the ids, atlas keys and reward ids by the event id. The event
 * type changes only the star event's extra stage and, in WriteRoute, the rally's extra road block
 * and sign. Boards go to the Stages folder beside the output folder.
 */
using System;
using System.IO;

//------------------------------------------------------------------------------
/**
	@file	Program.cs
	@brief	ラリー(イベント 1)、ラリー2(イベント 2)、スター(イベント 3)の最小のイベントデータを作る。
			SMEventPageData をコードで組み立て、SMEventPageData.Serialize で
			src/Data/Resources/Data/EventData_<番号>.bin に書く(4 ステージ、ステージ 3 の前にロードブロック、
			星 3/6/12 個の報酬、スターにはコース 9 のスターゲットのステージ 9900)。コース 0 のマップのルート(MapRoute_EV<番号>_0.bin)も
			SMMapSsData.Deserialize の形で書き、ステージの盤(Stages/6_<番号>_<ステージ>.json、クリア条件と目標付き)を
			SaveToJson の形で書く。使い方: dotnet run --project tools/event_data -- src/Data/Resources/Data
*/
//------------------------------------------------------------------------------
public static class Program
{
	/// <summary>
	/// Star reward i and event reward i both get id*100+10+i, so event 3's goals of 3, 6 and 12
	/// stars map to 310, 311 and 312. MaxMainStageNum, the map levels, StageNum and this stage loop
	/// all say 4, as do WriteRoute and Write's board loop, so changing the stage count means
	/// changing each of them.
	/// </summary>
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
		// These are the literal string "null", not a null reference.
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
		if (type == Def.EVENT_TYPE.SM_STAR)
		{
			// スターゲットのステージ(コース 9 の 9900 番。星 2 つのクリアでチャンスが出る)
			SMEventStageSetting sg = new SMEventStageSetting();
			sg.mStageNo = 9900; sg.mSubNo = 0; sg.mCourseNo = 9; sg.DisplayStageNo = "9900";
			d.AddMapStageData(sg);
		}
		SMEventChapterSetting ch = new SMEventChapterSetting();
		ch.mStageNo = 1; ch.mSubNo = 4; ch.mCourseNo = 0;
		d.AddChapterData(ch);
		// road block before stage 3: opens with the key accessory (id*100+1), or gems/tickets/stars/friends
		SMEventRoadBlockSetting rb = new SMEventRoadBlockSetting();
		rb.RoadBlockID = 1; rb.RoadBlockLevel = 1; rb.mStageNo = 3; rb.mSubNo = 0; rb.mCourseNo = 0;
		rb.UnlockSD = 10; rb.UnlockTicket = 1; rb.UnlockStars = 6; rb.UnlockFriends = 3;
		// For event 1 the key accessory is 101 and the accessory given on opening is 102.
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
		// With no argument the path is relative to the working folder, so the default fits only a
		// run from the folder that holds src.
		string dir = Path.GetFullPath(args.Length > 0 ? args[0] : "src/Data/Resources/Data");
		Write(dir, Make(1, Def.EVENT_TYPE.SM_RALLY, "Rally"));
		Write(dir, Make(2, Def.EVENT_TYPE.SM_RALLY2, "Rally2"));
		Write(dir, Make(3, Def.EVENT_TYPE.SM_STAR, "Star"));
	}

	static void Write(string dir, SMEventPageData d)
	{
		string path = Path.Combine(dir, "EventData_" + d.EventID + ".bin");
		// The using block closes the .bin before its path is printed and the route is written.
		using (JALTAROFileBinaryWriter w = new JALTAROFileBinaryWriter(path))
		{
			d.Serialize(w);
		}
		Console.WriteLine(path);
		WriteRoute(Path.Combine(dir, "MapRoute_EV" + d.EventID + "_0.bin"), d.EventSetting.EventType);
		// ステージの盤: 奇数のステージはスコア、偶数は制限時間 60 秒(目標はステージ 1000 点ずつ)
		for (int i = 1; i <= 4; i++)
		{
			// Stage 2, for example, gets a timer board with target 2000, which WriteBoard turns
			// into bronze 2000, silver 4000 and gold 6000.
			WriteBoard(dir, d.EventID, Def.GetStageNo(i, 0), i % 2 == 1 ? Def.STAGE_WIN_CONDITION.SCORE : Def.STAGE_WIN_CONDITION.TIMER, 1000 * i);
		}
	}

	// 大きさとクリア条件と目標(星 1 つ。星 2 つ、3 つは 2 倍、3 倍)だけの空の盤を SaveToJson の形で Stages/6_<イベント>_<ステージ>.json に書く
	static void WriteBoard(string dir, int a_eventID, int a_stageNo, Def.STAGE_WIN_CONDITION a_win, int a_target)
	{
		string name = (int)Def.SERIES.SM_EV + "_" + a_eventID + "_" + a_stageNo;
		// File.WriteAllText makes no folders, so dir/../Stages must already exist. LimitTimeSec is
		// 60 only for a timer board, else 0.
		File.WriteAllText(Path.Combine(dir, "..", "Stages", name + ".json"), "{\"BronzeScore\": " + a_target + ", \"EventID\": " + a_eventID
			+ ", \"FormatVersion\": 1, \"GoldScore\": " + 3 * a_target + ", \"GridData\": {\"Height\": 6, \"Width\": 7}, \"LimitTimeSec\": "
			+ (a_win == Def.STAGE_WIN_CONDITION.TIMER ? 60 : 0) + ", \"Series\": 6, \"SilverScore\": " + 2 * a_target + ", \"StageNumber\": " + a_stageNo + ", \"WinType\": " + (int)a_win + "}");
	}

	// コース 0 のマップ 1 枚: ステージ 1～4 を下から上へ、ステージ 2～4 へのライン、ステージ 3 の前の
	// ロードブロック(タップで開ける)、アクセサリ 1 つ。ラリーはロードブロックの所にイベントのロードブロックと
	// 看板 1 つも置く(ラリーのマップだけが読む)。他の置き物は無し
	static void WriteRoute(string path, Def.EVENT_TYPE type)
	{
		bool rally = type == Def.EVENT_TYPE.SM_RALLY;
		// Each section is a count followed by that many records, written in the exact field order
		// the reader consumes, so adding or reordering a write shifts every later field.
		using (JALTAROFileBinaryWriter w = new JALTAROFileBinaryWriter(path))
		{
			// マップの倍率
			w.WriteInt(1);
			w.WriteInt(0); w.WriteFloat(1f); w.WriteFloat(1f);
			// CP
			w.WriteInt(0);
			// ステージ(キー、順番、x, y, z、マップ番号、数)
			w.WriteInt(4);
			for (int i = 1; i <= 4; i++)
			{
				w.WriteUTF("stage_" + i, false); w.WriteUTF(i.ToString(), false);
				// Stages sit on x 0 at y -250, -50, 150 and 350, 200 apart from bottom to top.
				w.WriteFloat(0f); w.WriteFloat(-450f + 200f * i); w.WriteFloat(0f);
				w.WriteShort(0); w.WriteInt(i);
			}
			// アクセサリ(キー、アクセサリのレイヤー名、x, y、マップ番号、数、倍率 x, y)
			w.WriteInt(1);
			w.WriteUTF("acc_1", false); w.WriteUTF("acc1", false);
			w.WriteFloat(-150f); w.WriteFloat(-50f);
			w.WriteShort(0); w.WriteInt(12);
			w.WriteFloat(1f); w.WriteFloat(1f);
			// ロードブロックとイベントのロードブロック(キー、順番、x, y, z、マップ番号、数、倍率 x, y、角度)
			for (int i = 0; i < 2; i++)
			{
				// Non-rally events still write the event road block section as a zero count, so
				// the later sections stay where the reader expects them.
				if (i == 1 && !rally)
				{
					w.WriteInt(0);
					continue;
				}
				w.WriteInt(1);
				w.WriteUTF(i == 0 ? "rb_3" : "erb_3", false); w.WriteUTF("3", false);
				// Both blocks sit at y 50, midway between stage 2 at -50 and stage 3 at 150.
				w.WriteFloat(0f); w.WriteFloat(50f); w.WriteFloat(0f);
				w.WriteShort(0); w.WriteInt(5 + 8 * i);
				w.WriteFloat(1f); w.WriteFloat(1f); w.WriteFloat(0f);
			}
			// マップ切り替え、置き物、エミッタ、動く物、迷子、シルエット: 無し
			for (int i = 0; i < 6; i++)
			{
				w.WriteInt(0);
			}
			// 看板(キー、順番、x, y、マップ番号、数、倍率 x, y)
			w.WriteInt(rally ? 1 : 0);
			if (rally)
			{
				w.WriteUTF("sign_1", false); w.WriteUTF("1", false);
				w.WriteFloat(150f); w.WriteFloat(-250f);
				w.WriteShort(0); w.WriteInt(6);
				w.WriteFloat(1f); w.WriteFloat(1f);
			}
			// エピソード: 無し
			w.WriteInt(0);
			// ライン(キー、順番、x, y, z、マップ番号、数、倍率 x, y、角度、始まりと終わり)
			w.WriteInt(3);
			for (int i = 2; i <= 4; i++)
			{
				w.WriteUTF("line_" + i, false); w.WriteUTF(i.ToString(), false);
				w.WriteFloat(0f); w.WriteFloat(-550f + 200f * i); w.WriteFloat(0f);
				w.WriteShort(0); w.WriteInt(6 + i);
				w.WriteFloat(1f); w.WriteFloat(1f); w.WriteFloat(90f);
				// The start and end are the order strings of the two stages the line joins.
				w.WriteUTF((i - 1).ToString(), false); w.WriteUTF(i.ToString(), false);
			}
		}
		Console.WriteLine(path);
	}
}
