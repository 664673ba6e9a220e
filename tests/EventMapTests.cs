using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class EventMapTests
{
	private static PlayerEventData MakeEvent(int a_stars1, int a_stars2)
	{
		PlayerEventData data = new PlayerEventData();
		data.NewCreate(7, 2, Def.EVENT_TYPE.SM_RALLY);
		PlayerMapData map = data.CourseData[0];
		map.StageClearData.Add(new PlayerEventClearData { StageNo = 100, GotStars = a_stars1, EventID = 7 });
		map.StageClearData.Add(new PlayerEventClearData { StageNo = 200, GotStars = a_stars2, EventID = 7 });
		return data;
	}

	[Fact]
	public void CheckEventStageClearReward_ReportsAllClearedThenAllThreeStarred()
	{
		List<int> stages = new List<int> { 100, 200 };
		bool clear;
		bool complete;
		MakeEvent(3, 2).CheckEventStageClearReward(Def.EVENT_TYPE.SM_RALLY, 0, stages, out clear, out complete);
		Assert.True(clear);
		Assert.False(complete);

		PlayerEventData data = MakeEvent(3, 3);
		data.UpdateCourseClear(0, true);
		data.CheckEventStageClearReward(Def.EVENT_TYPE.SM_RALLY, 0, stages, out clear, out complete);
		Assert.False(clear);
		Assert.True(complete);

		stages.Add(300);
		MakeEvent(3, 3).CheckEventStageClearReward(Def.EVENT_TYPE.SM_RALLY, 0, stages, out clear, out complete);
		Assert.False(clear);
		Assert.False(complete);
	}

	[Fact]
	public void PlayerEventData_AndAvatarPosition_SurviveBinary()
	{
		PlayerEventData data = MakeEvent(3, 1);
		PlayerMapData map = data.CourseData[0];
		map.AvatarNodeName = "Stage2";
		map.AvatarStagePosition = 200;
		map.AvatarPosition = 512.5f;
		map.StageStatus[300] = Player.STAGE_STATUS.UNLOCK;
		map.UpdateUnlockedRoadBlock(1);
		data.UpdateCourseComplete(1, true);
		data.ShowDemo(4);

		string path = Path.Combine(Path.GetTempPath(), "eventdata_" + System.Guid.NewGuid().ToString("N") + ".bin");
		using (JALTAROBinaryWriter writer = new JALTAROFileBinaryWriter(path))
		{
			data.SerializeToBinary(writer);
		}
		PlayerEventData back = new PlayerEventData();
		back.DeserializeFromBinary(new JALTAROMemoryBinaryReader(File.ReadAllBytes(path)), 1290);
		File.Delete(path);

		PlayerMapData backMap = back.CourseData[0];
		Assert.Equal(7, back.EventID);
		Assert.Equal("Stage2", backMap.AvatarNodeName);
		Assert.Equal(200, backMap.AvatarStagePosition);
		Assert.Equal(512.5f, backMap.AvatarPosition);
		Assert.Equal(Player.STAGE_STATUS.UNLOCK, backMap.StageStatus[300]);
		Assert.True(backMap.IsUnlockedRoadBlock(1));
		Assert.Equal(1, backMap.GetClearData(200).GotStars);
		Assert.IsType<PlayerEventClearData>(backMap.GetClearData(100));
		Assert.True(back.CourseCompleteFlag[1]);
		Assert.True(back.HasShownDemo(4));
	}

	// エンジンと GameMain を用意する(リソースは出力の Data/Resources)
	private static GameMain StartGame()
	{
		EngineHost.Reset();
		string dir = Path.Combine(Path.GetTempPath(), "eventmap_" + System.Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		EngineHost.SetFolders(dir, dir, dir, dir);
		EngineHost.ResourcesFolder = Path.Combine(System.AppContext.BaseDirectory, "Data", "Resources");
		GameObject root = new GameObject("UI Root");
		root.AddComponent<UIRoot>();
		Util.CreateGameObject("Anchor", root).AddComponent<UIAnchor>();
		return new GameObject("GameMain").AddComponent<GameMain>();
	}

	[Fact]
	public void ShippedEventData_DeserializesRallyRally2AndStar()
	{
		GameMain game = StartGame();
		Def.EVENT_TYPE[] types = { Def.EVENT_TYPE.SM_RALLY, Def.EVENT_TYPE.SM_RALLY2, Def.EVENT_TYPE.SM_STAR };
		for (int id = 1; id <= 3; id++)
		{
			SMEventPageData data = game.LoadEventPageData(id);
			Assert.Equal(id, data.EventID);
			Assert.Equal(types[id - 1], data.EventSetting.EventType);
			Assert.Equal(new List<int> { 100, 200, 300, 400 }, data.GetMapStageNo(0));
			SMEventRoadBlockSetting rb = data.GetRoadBlock(3, 0, 0) as SMEventRoadBlockSetting;
			Assert.Equal(id * 100 + 1, rb.UnlockAccessoryID());
			Assert.Equal(12, data.GetCourseTotalStars(0, 3));
			Assert.Equal(3, data.EventRewardList.Count);
		}
		Assert.Null(game.LoadEventPageData(99));
	}
}
