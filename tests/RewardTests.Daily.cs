using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestScene;

// Kept out until EventCompDialog and RoadBlockDialog (events3) are in the build.
public partial class RewardTests
{
	// Back from a won daily-challenge stage, the dialog shows one page per sheet of
	// DailyChallengeStayStage, stamps the cleared stage and unlocks the next; after stage 5 it opens
	// the sheet's reward box, gives the sheet's reward and, with more sheets to come, shows the new-sheet notice.
	[Theory]
	[InlineData(2, 3)]
	[InlineData(5, DailyChallengeSheetItem.SHEET_COMPLETE)]
	public void DailyChallengeDialogPlaysTheClearThenUnlocksOrOpensTheBox(int a_stage, int a_stay)
	{
		GlobalVariables.Instance.SelectedDailyChallengeSetting = new DailyChallengeSetting { SheetName = "DC01", EndTime = 2000000000 };
		mGame.mPlayer.Data.DailyChallengeStayStage[1] = a_stay;
		if (a_stay != DailyChallengeSheetItem.SHEET_COMPLETE)
		{
			mGame.mPlayer.Data.DailyChallengeStayStage[2] = 1;
		}
		mGame.SelectedDailyChallengeSheetNo = 1;
		mGame.SelectedDailyChallengeStageNo = a_stage;
		mGame.LastWon = 1;
		GameStateSMMapBase map = new GameObject("Map").AddComponent<GameStateSMMapBase>();

		DailyChallengeDialog dialog = Open<DailyChallengeDialog>();
		Assert.True(dialog.InitComeBackFromPuzzle(mGame.mAnchor.gameObject, map));
		EngineHost.RunFrames(120);

		Assert.Equal(mGame.mPlayer.Data.DailyChallengeStayStage.Count, FindAny(dialog.gameObject, "Dot").transform.childCount);
		DailyChallengeSheetItem sheet = dialog.GetComponentsInChildren<DailyChallengeSheetItem>(true).First(n => n.No == 1);
		Assert.True(FindAny(FindAny(sheet.gameObject, "Stage" + a_stage), "Clear").activeSelf);
		if (a_stage < 5)
		{
			Assert.False(FindAny(FindAny(sheet.gameObject, "Stage" + a_stay), "Lock").activeSelf);
			Assert.True(FindAny(FindAny(sheet.gameObject, "Stage" + (a_stay + 1)), "Lock").activeSelf);
		}
		else
		{
			Assert.Equal("box_open", FindAny(sheet.gameObject, "RewardBox").GetComponent<UISprite>().spriteName);
			// the sheet's reward from the shipped reward list: accessory 1446, partner 1
			Assert.True(mGame.mPlayer.IsAccessoryUnlock(1446));
			Assert.True(mGame.mPlayer.IsCompanionUnlock(1));
			Assert.NotNull(FindAny(mGame.mAnchor.gameObject, "FindNewSheetDialog"));
		}
	}

	// Init hands each shipped accessory over, shows its count and saves: 5 gems (also given on the
	// server, so the next gem count from the server agrees), 2 rainbows and 10 trophies.
	[Fact]
	public void GetAccessoryDialogGivesAndShowsGemsBoostersAndTrophies()
	{
		GameServer server = StartServer(new GameServer());
		try
		{
			UserDataInfo.Instance.ReCreateAuthKey(false);
			mGame.InitNetwork();
			Assert.True(mGame.Network_UserAuth());
			RunUntil(() => GameMain.mUserAuthCheckDone);
			GameMain.mSubcurrencyRewardSetCheckDone = false;
			string[] texts = { "Got 5 gems", "Got Rainbow x2", "Got Trophies x10" };
			int[] ids = { 10, 11, 13 };
			for (int i = 0; i < ids.Length; i++)
			{
				GetAccessoryDialog dialog = Open<GetAccessoryDialog>();
				dialog.Init(mGame.GetAccessoryData(ids[i]), 1);
				EngineHost.RunFrames(30);
				Assert.Equal(texts[i], Text(dialog.gameObject, "Text"));
			}
			Assert.Equal(10, FindAny(mGame.mAnchor.gameObject, "Number").GetComponent<NumberImageString>().GetNum());
			RunUntil(() => GameMain.mSubcurrencyRewardSetCheckDone);
			Assert.Equal(5, server.Users[mGame.mPlayer.UUID].FreeGem);
			Assert.True(mGame.Network_GetGemCount());
			RunUntil(() => GameMain.mGetGemCountCheckDone);
			Assert.Equal(5, mGame.mPlayer.Dollar);
			mGame.LoadPlayerData();
			Assert.Equal(2, mGame.mPlayer.GetBoosterNum(Def.BOOSTER_KIND.RAINBOW));
			Assert.Equal(10, mGame.mPlayer.GetTrophy());
		}
		finally
		{
			server.Stop();
		}
	}
}
