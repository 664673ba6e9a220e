using System;
using System.IO;
using UnityEngine;
using Xunit;
using static TestScene;

// The adventure menu's dungeon select (SubGameStateAdvDungeon)
// through GameStateAdvMenuParent in the start's scene, against the server stand-in on loopback.
[Collection("Engine")]
public class AdvDungeonTests : IDisposable
{
	private readonly string mDir = NewFolder("advdungeon");
	private readonly GameServer mServer = StartServer(new GameServer());
	private GameStateManager mManager;

	public void Dispose()
	{
		mServer.Stop();
	}

	// the start's scene, run to the adventure home screen
	private GameStateAdvMenuParent StartMenu()
	{
		mManager = StartAdvMenu(mDir);
		RunUntil(() => mManager.mGameState is GameStateAdvMenuParent);
		GameStateAdvMenuParent menu = (GameStateAdvMenuParent)mManager.mGameState;
		RunUntil(() => menu.mState.GetStatus() == GameStateAdvMenuParent.STATE.HOME_MAIN);
		return menu;
	}

	// the GO button of the listed dungeon named a_name (null if it is not listed)
	private static GameObject FindGoButton(string a_name)
	{
		foreach (UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>())
		{
			if (label.name == "DungeonName" && label.text == a_name)
			{
				return label.transform.parent.Find("Getbutton").gameObject;
			}
		}
		return null;
	}

	// The play button opens the dungeon select: it lists the normal dungeons of the chosen difficulty
	// within the server's level range (its game profile's adventure settings),
	// hides the one not unlocked yet, announces the newly opened one (marking mOpend and saving), and
	// a dungeon's GO button starts its stage through StartAdvStage (stamina spent, ADVPUZZLE).
	[Fact]
	public void DungeonSelectListsAnnouncesAndStartsStage()
	{
		GameStateAdvMenuParent.LastPlayStageData = null;
		GameStateAdvMenuParent menu = StartMenu();
		GameMain game = GameMain.Instance;
		// dungeon 1 is cleared (so dungeon 2 opens), dungeon 2 is new, dungeon 3 still locked
		game.AddMissingAdvSaveData();
		AdvSaveData adv = game.mPlayer.AdvSaveData;
		adv.AdvDungeonSaveDatas[1].mClear = true;
		adv.AdvDungeonSaveDatas[1].mOpend = true;
		adv.AdvDungeonSaveDatas[1].mPlayed = true;
		string savePath = Path.Combine(mDir, Constants.ADVSAVE_FILE);
		File.Delete(savePath);

		UICamera.Tap(GameObject.Find("PlayButton"));
		RunUntil(() => GameObject.Find("ConfirmDialog") != null);
		Assert.NotNull(FindGoButton("Dungeon 1"));
		Assert.NotNull(FindGoButton("Dungeon 2"));
		Assert.Null(FindGoButton("Dungeon 3"));
		Assert.True(adv.AdvDungeonSaveDatas[2].mOpend);
		Assert.False(adv.AdvDungeonSaveDatas[3].mOpend);
		Assert.True(File.Exists(savePath));

		// close the announcement, then play dungeon 1 (its open stage 101 costs 5 medals)
		RunUntil(() => GameObject.Find("ButtonPositive") != null);
		EngineHost.RunFrames(60);
		UICamera.Tap(GameObject.Find("ButtonPositive"));
		RunUntil(() => menu.mState.GetStatus() == GameStateAdvMenuParent.STATE.DUNGEON_MAIN && GameObject.Find("ConfirmDialog") == null);
		int stamina = game.mPlayer.AdvStamina;
		UICamera.Tap(FindGoButton("Dungeon 1"));
		// the quest start is sent, the screen ends with GOTO_PUZZLE and the parent's PLAY runs
		// StartAdvStage with stage 101: the waves' boards load (Stages/0_0_*), the medals are spent
		// and the game enters ADVPUZZLE
		RunUntil(() => mManager.mGameState is GameStateAdvPuzzle && mManager.mGameState.isLoadFinished());
		Assert.Equal(101, GameStateAdvMenuParent.LastPlayStageData.index);
		Assert.Equal(7, ((SMStageDataImpl)game.mCurrentStage).GridData.Width);
		Assert.Equal(stamina - 5, game.mPlayer.AdvStamina);
		Assert.Equal(2, ((GameStateAdvPuzzle)mManager.mGameState).mEnemyManager.GetCanTargetedEnemyInstances().Count);
	}

	// On the course of point-get event 1 (dungeon 4): after losing on its stage the area resets and
	// the screen opens AdvPointTryDialog; after points were won the gauge moves and the screen opens
	// AdvRewardGetDialog with the reward reached (500 points: reward 3). After a restart the event's help
	// is still recorded as shown.
	[Fact]
	public void EventDungeonOpensPointTryAndRewardGetDialogs()
	{
		GameStateAdvMenuParent menu = StartMenu();
		GameMain game = GameMain.Instance;
		game.AddMissingAdvSaveData();
		menu.mEventId = 1;
		GameStateAdvMenuParent.LastPlayStageData = game.mAdvStageDataDict[401];
		game.mPGEventDungeonSaveData[4] = new AdvPGEventDungeonSaveData();
		game.mPGEventDungeonSaveData[4].mLastLoseStageId = 401;

		UICamera.Tap(GameObject.Find("PlayButton"));
		RunUntil(() => GameObject.Find("PointTryDialog") != null);
		Assert.Equal(0, game.mPGEventDungeonSaveData[4].mLastLoseStageId);
		EngineHost.RunFrames(60);
		UICamera.Tap(GameObject.Find("PointTryDialog").transform.Find("Button").gameObject);
		RunUntil(() => GameObject.Find("PointTryDialog") == null && menu.mState.GetStatus() == GameStateAdvMenuParent.STATE.DUNGEON_MAIN);
		Assert.NotEqual(DateTimeUtil.UnitLocalTimeEpoch, game.mPlayer.AdvSaveData.LastPGETryInfoDisplayTime);

		// back home, then into the course again with 500 points won in the last play
		game.mAdvEventPointDict[1] = 500;
		game.mAfterEventPointDict[1] = 500;
		UICamera.Tap(GameObject.Find("HomeButton"));
		RunUntil(() => menu.mState.GetStatus() == GameStateAdvMenuParent.STATE.HOME_MAIN);
		UICamera.Tap(GameObject.Find("PlayButton"));
		RunUntil(() => GameObject.Find("RewardGetDialog") != null);
		Assert.Equal(0, game.mAfterEventPointDict[1]);

		StartMenu();
		Assert.True(GameMain.Instance.mPlayer.AdvSaveData.mAdvEventShowInfoSaveDict[1].mShowInfo);
	}
}
