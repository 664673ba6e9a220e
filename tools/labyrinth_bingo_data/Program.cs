/*
 * Reads the rally page from EventData_1.bin and edits it into the labyrinth and bingo events, so
 * that file must be written first. Main loads a fresh page for each event, replaces the parts that
 * differ and saves it with Write. Lists it does not clear or replace, such as the rally's stage
 * settings and road block, carry over as read. WriteRoute runs once per labyrinth course and once
 * for the course-select map, and each labyrinth stage's board is written as its stage is built.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	Program.cs
	@brief	ラビリンス(イベント 4)とビンゴ(イベント 5)の最小のイベントデータを作る。
			ラリーのデータ(EventData_1.bin)を SMEventPageData で読み、イベントの種類と番号と名前、
			コース・ラビリンスのステージ・キャラ・ビンゴの設定を替えて SMEventPageData.Serialize で書く。
			ラビリンスのコースを選ぶマップのルート(MapRoute_EV4_0.bin)と、コースの中のマップのルート
			(コース 0 は MapRoute_EV4_1.bin、コース 1 は _2.bin)も SMMapSsData.Deserialize の形で書き、ラビリンスの
			ステージの盤(Stages/6_4_<コース付きのステージ番号>.json、クリア条件と目標付き)を SaveToJson の形で書く。
			使い方: dotnet run --project tools/labyrinth_bingo_data -- src/Data
*/
//------------------------------------------------------------------------------
public static class Program
{
	public static void Main(string[] a_args)
	{
		string dataFolder = Path.GetFullPath(a_args.Length > 0 ? a_args[0] : "src/Data");
		// This is set before the two loads below, which pass only a relative path.
		EngineHost.ResourcesFolder = Path.Combine(dataFolder, "Resources");
		string outFolder = Path.Combine(dataFolder, "Resources", "Data");

		// ラビリンス: コース 0 と 1、各 4 ステージ。コース 0 は 1.5 倍、宝石 10 個からダブルアップチャンス
		SMEventPageData labyrinth = new SMEventPageData("Data/EventData_1.bin");
		labyrinth.EventSetting.EventID = 4;
		labyrinth.EventSetting.EventType = Def.EVENT_TYPE.SM_LABYRINTH;
		labyrinth.EventSetting.Title = "Labyrinth";
		labyrinth.EventSetting.MapAtlasKey = "EVENTLABYRINTH";
		// Both lists are cleared so that only the two courses added below remain, instead of
		// sitting beside the rally's course 0 entries.
		labyrinth.EventCourseList.Clear();
		labyrinth.MapDataList.Clear();
		for (short course = 0; course < 2; course++)
		{
			SMEventCourseSetting c = new SMEventCourseSetting();
			c.mCourseNo = course;
			c.StageNum = 4;
			c.EventParams.Add(course == 0 ? 15 : 10);
			c.EventParams.Add(10);
			labyrinth.AddCourseData(c);
			SMEventMapSetting map = new SMEventMapSetting();
			map.mCourseNo = course; map.AvailableMaxLevel = 4; map.ModuleMaxLevel = 4; map.ModuleMaxPageNum = 1;
			labyrinth.AddMapData(map);
			WriteRoute(Path.Combine(outFolder, "MapRoute_EV4_" + (course + 1) + ".bin"), 4, 2);
			for (short main = 1; main <= 4; main++)
			{
				SMEventLabyrinthStageSetting s = new SMEventLabyrinthStageSetting();
				s.mCourseNo = course;
				s.mStageNo = main;
				s.mSubNo = 0;
				s.StageNo = Def.GetStageNo(course, main, 0);
				s.BoxKind = 1;
				s.ItemAmount = 5 * main;
				s.Difficulty = main;
				labyrinth.AddLabyrinthStageData(s);
				// ステージの盤: コース 0 はスコア、コース 1 は制限時間 60 秒。目標は 1000 点 × ステージ × (コース + 1)
				int target = 1000 * main * (course + 1);
				File.WriteAllText(Path.Combine(outFolder, "..", "Stages", "6_4_" + s.StageNo + ".json"), "{\"BronzeScore\": " + target
					+ ", \"EventID\": 4, \"FormatVersion\": 1, \"GoldScore\": " + 3 * target + ", \"GridData\": {\"Height\": 6, \"Width\": 7}, \"LimitTimeSec\": "
					+ 60 * course + ", \"Series\": 6, \"SilverScore\": " + 2 * target + ", \"StageNumber\": " + s.StageNo + ", \"WinType\": "
					+ (int)(course == 0 ? Def.STAGE_WIN_CONDITION.SCORE : Def.STAGE_WIN_CONDITION.TIMER) + "}");
			}
		}
		// 報酬は集めた宝石 50, 150, 300 個で(報酬はラリーのまま)
		List<SMEventRewardSetting> rewards = new List<SMEventRewardSetting>(labyrinth.EventRewardList.Values);
		// The values were copied into a new list first, so clearing keeps the reward objects,
		// which are re-added with new totals.
		labyrinth.EventRewardList.Clear();
		int[] gems = { 50, 150, 300 };
		// With the rally's three rewards the totals become 50, 150 and 300; any reward past the
		// third is dropped.
		for (int i = 0; i < rewards.Count && i < gems.Length; i++)
		{
			rewards[i].TotalNum = gems[i];
			labyrinth.AddEventRewardData(rewards[i]);
		}
		labyrinth.CharacterMapSetting.CharacterGetNum_1 = 100;
		labyrinth.CharacterMapSetting.CharacterGetNum_2 = 200;
		labyrinth.CharacterMapSetting.CharacterGetNum_3 = 300;
		labyrinth.CharacterMapSetting.CharacterGetNum_4 = 400;
		Write(labyrinth, Path.Combine(outFolder, "EventData_4.bin"));
		// The course-select map is two buttons joined by a single line ordered 1.
		WriteRoute(Path.Combine(outFolder, "MapRoute_EV4_0.bin"), 2, 1);

		// ビンゴ: シート 1 枚、3 ビンゴと 6 ビンゴでキャラ
		SMEventPageData bingo = new SMEventPageData("Data/EventData_1.bin");
		// Bingo loads its own copy of the rally page, so none of the labyrinth edits reach it.
		bingo.EventSetting.EventID = 5;
		bingo.EventSetting.EventType = Def.EVENT_TYPE.SM_BINGO;
		bingo.EventSetting.Title = "Bingo";
		bingo.EventSetting.MapAtlasKey = "EVENTBINGO";
		bingo.BingoMapSetting.SheetNum = 1;
		bingo.BingoMapSetting.FirstGetBingoNum = 3;
		bingo.BingoMapSetting.SecondGetBingoNum = 6;
		for (short main = 1; main <= 9; main++)
		{
			SMEventBingoStageSetting s = new SMEventBingoStageSetting();
			s.mStageNo = main;
			s.mSubNo = 0;
			s.mCourseNo = 0;
			bingo.AddBingoStageData(s);
		}
		Write(bingo, Path.Combine(outFolder, "EventData_5.bin"));
	}

	// マップ 1 枚: ボタン 1～a_num を下から上へ、ボタン j から j+1 へのライン(順番は a_firstLine から)。
	// コースを選ぶマップはコース 1 と 2 にライン 1、コースの中はステージ 1～4 にライン 2～4。他の置き物は無し
	private static void WriteRoute(string a_path, int a_num, int a_firstLine)
	{
		// The eleven empty sections are written as zero counts so that the line section lands
		// where the reader expects it.
		using (JALTAROFileBinaryWriter w = new JALTAROFileBinaryWriter(a_path))
		{
			// マップの倍率
			w.WriteInt(1);
			w.WriteInt(0); w.WriteFloat(1f); w.WriteFloat(1f);
			// CP
			w.WriteInt(0);
			// ステージ(キー、順番、x, y, z、マップ番号、数)
			w.WriteInt(a_num);
			for (int i = 1; i <= a_num; i++)
			{
				w.WriteUTF("stage_" + i, false); w.WriteUTF(i.ToString(), false);
				// Buttons sit at y -500+200i: four give -300, -100, 100 and 300, and the
				// course-select map uses the first two.
				w.WriteFloat(0f); w.WriteFloat(-500f + 200f * i); w.WriteFloat(0f);
				w.WriteShort(0); w.WriteInt(0);
			}
			// アクセサリ、ロードブロック、イベントのロードブロック、マップ切り替え、置き物、エミッタ、
			// 動く物、迷子、シルエット、看板、エピソード: 無し
			for (int i = 0; i < 11; i++)
			{
				w.WriteInt(0);
			}
			// ライン(キー、順番、x, y, z、マップ番号、数、倍率 x, y、角度、始まりと終わり)
			w.WriteInt(a_num - 1);
			for (int j = 1; j < a_num; j++)
			{
				string order = (a_firstLine + j - 1).ToString();
				w.WriteUTF("line_" + order, false); w.WriteUTF(order, false);
				w.WriteFloat(0f); w.WriteFloat(-400f + 200f * j); w.WriteFloat(0f);
				w.WriteShort(0); w.WriteInt(0);
				w.WriteFloat(1f); w.WriteFloat(1f); w.WriteFloat(90f);
				w.WriteUTF(j.ToString(), false); w.WriteUTF((j + 1).ToString(), false);
			}
		}
	}

	private static void Write(SMEventPageData a_data, string a_path)
	{
		using (JALTAROFileBinaryWriter writer = new JALTAROFileBinaryWriter(a_path))
		{
			a_data.Serialize(writer);
		}
	}
}
