using System.Collections.Generic;
using System.IO;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	Program.cs
	@brief	ラビリンス(イベント 4)とビンゴ(イベント 5)の最小のイベントデータを作る。
			ラリーのデータ(EventData_1.bin)を SMEventPageData で読み、イベントの種類と番号、
			コース・ラビリンスのステージ・キャラ・ビンゴの設定を替えて SMEventPageData.Serialize で書く。
			ラビリンスのコースを選ぶマップのルート(MapRoute_EV4_0.bin)も SMMapSsData.Deserialize の形で書く。
			使い方: dotnet run --project tools/labyrinth_bingo_data -- src/Data
*/
//------------------------------------------------------------------------------
public static class Program
{
	public static void Main(string[] a_args)
	{
		string dataFolder = Path.GetFullPath(a_args.Length > 0 ? a_args[0] : "src/Data");
		EngineHost.ResourcesFolder = Path.Combine(dataFolder, "Resources");
		string outFolder = Path.Combine(dataFolder, "Resources", "Data");

		// ラビリンス: コース 0 と 1、各 4 ステージ。コース 0 は 1.5 倍、宝石 10 個からダブルアップチャンス
		SMEventPageData labyrinth = new SMEventPageData("Data/EventData_1.bin");
		labyrinth.EventSetting.EventID = 4;
		labyrinth.EventSetting.EventType = Def.EVENT_TYPE.SM_LABYRINTH;
		labyrinth.EventSetting.MapAtlasKey = "EVENTLABYRINTH";
		labyrinth.EventCourseList.Clear();
		for (short course = 0; course < 2; course++)
		{
			SMEventCourseSetting c = new SMEventCourseSetting();
			c.mCourseNo = course;
			c.StageNum = 4;
			c.EventParams.Add(course == 0 ? 15 : 10);
			c.EventParams.Add(10);
			labyrinth.AddCourseData(c);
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
			}
		}
		// 報酬は集めた宝石 50, 150, 300 個で(報酬はラリーのまま)
		List<SMEventRewardSetting> rewards = new List<SMEventRewardSetting>(labyrinth.EventRewardList.Values);
		labyrinth.EventRewardList.Clear();
		int[] gems = { 50, 150, 300 };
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
		WriteCourseRoute(Path.Combine(outFolder, "MapRoute_EV4_0.bin"));

		// ビンゴ: シート 1 枚、3 ビンゴと 6 ビンゴでキャラ
		SMEventPageData bingo = new SMEventPageData("Data/EventData_1.bin");
		bingo.EventSetting.EventID = 5;
		bingo.EventSetting.EventType = Def.EVENT_TYPE.SM_BINGO;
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

	// コースを選ぶマップ: マップ 1 枚、コース 1 と 2 のボタン、その間のライン 1 本。他の置き物は無し
	private static void WriteCourseRoute(string a_path)
	{
		using (JALTAROFileBinaryWriter w = new JALTAROFileBinaryWriter(a_path))
		{
			// マップの倍率
			w.WriteInt(1);
			w.WriteInt(0); w.WriteFloat(1f); w.WriteFloat(1f);
			// CP
			w.WriteInt(0);
			// ステージ(キー、順番、x, y, z、マップ番号、数)
			w.WriteInt(2);
			for (int i = 1; i <= 2; i++)
			{
				w.WriteUTF("stage_" + i, false); w.WriteUTF(i.ToString(), false);
				w.WriteFloat(0f); w.WriteFloat(-300f + 400f * i); w.WriteFloat(0f);
				w.WriteShort(0); w.WriteInt(0);
			}
			// アクセサリ、ロードブロック、イベントのロードブロック、マップ切り替え、置き物、エミッタ、
			// 動く物、迷子、シルエット、看板、エピソード: 無し
			for (int i = 0; i < 11; i++)
			{
				w.WriteInt(0);
			}
			// ライン(キー、順番、x, y, z、マップ番号、数、倍率 x, y、角度、始まりと終わり)
			w.WriteInt(1);
			w.WriteUTF("line_1", false); w.WriteUTF("1", false);
			w.WriteFloat(0f); w.WriteFloat(300f); w.WriteFloat(0f);
			w.WriteShort(0); w.WriteInt(0);
			w.WriteFloat(1f); w.WriteFloat(1f); w.WriteFloat(90f);
			w.WriteUTF("1", false); w.WriteUTF("2", false);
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
