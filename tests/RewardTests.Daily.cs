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
	// the sheet's reward box and, with more sheets to come, shows the new-sheet notice.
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
			Assert.NotNull(FindAny(mGame.mAnchor.gameObject, "FindNewSheetDialog"));
		}
	}

	// Init hands the accessory over (the shipped 5 gems) and saves: the reloaded save has it.
	[Fact]
	public void GetAccessoryDialogInitAddsTheAccessoryAndSaves()
	{
		GetAccessoryDialog dialog = Open<GetAccessoryDialog>();
		dialog.Init(mGame.GetAccessoryData(10), 1);
		mGame.LoadPlayerData();
		Assert.Equal(5, mGame.mPlayer.Data.Dollar);
		Assert.True(mGame.mPlayer.IsAccessoryUnlock(10));
	}
}
