using UnityEngine;
using Xunit;
using static TestScene;

[Collection("Engine")]
public class AdvBattleTests
{
	private readonly GameMain mGame;

	public AdvBattleTests()
	{
		// the booted start: its "Network" object (achievements go through it) and the shipped partners,
		// partner 0 (level limit 5) and partner 1, a second look of partner 0
		mGame = Boot("advbattle");
		mGame.mPlayer.AdvSaveData = AdvSaveData.InitAdvData();
	}

	// The pause dialog toggles BGM and SE (and saves the options on close); the return button reports
	// RETURN (give-up: AdvPuzzleTests).
	[Fact]
	public void PauseDialogReportsReturnAndTogglesSound()
	{
		mGame.mCurrentAdvStageData = new AdvStageData();
		GameStateAdvPuzzle puzzle = new GameObject("AdvPuzzle").AddComponent<GameStateAdvPuzzle>();
		AdvPauseDialog dialog = Open<AdvPauseDialog>();
		dialog.Init(AdvPauseDialog.MODE.MOVE_PAUSE, puzzle);
		int calls = 0;
		AdvPauseDialog.SELECT_ITEM got = AdvPauseDialog.SELECT_ITEM.NONE;
		dialog.SetClosedCallback(i => { calls++; got = i; });
		EngineHost.RunFrames(30);

		bool bgm = mGame.mOptions.BGMEnable;
		bool se = mGame.mOptions.SEEnable;
		Tap(dialog.gameObject, "ButtonBgm");
		Tap(dialog.gameObject, "ButtonSe");
		Assert.Equal(!bgm, mGame.mOptions.BGMEnable);
		Assert.Equal(!se, mGame.mOptions.SEEnable);

		Tap(dialog.gameObject, "ButtonCancel");
		EngineHost.RunFrames(60);
		Assert.Equal(1, calls);
		Assert.Equal(AdvPauseDialog.SELECT_ITEM.RETURN, got);

		mGame.LoadOptions();
		Assert.Equal(!bgm, mGame.mOptions.BGMEnable);
	}

	// Getting partner 1 unlocks it and saves; since the player already has its base partner 0, the
	// dialog shows the level-limit message instead of the skill.
	[Fact]
	public void GetPartnerDialogAddsThePartnerAndSaves()
	{
		mGame.mPlayer.UnlockCompanion(0);
		AccessoryData data = mGame.GetAccessoryData(1446);
		GetPartnerDialog dialog = Open<GetPartnerDialog>();
		dialog.Init(data, GetPartnerDialog.PLACE.ADV);
		int calls = 0;
		dialog.SetClosedCallback(i => calls++);
		EngineHost.RunFrames(30);
		Assert.NotNull(dialog.transform.Find("MessageFrame/CharaDesc"));

		Tap(dialog.gameObject, "ButtonClose");
		EngineHost.RunFrames(60);
		Assert.Equal(1, calls);

		mGame.LoadPlayerData();
		Assert.True(mGame.mPlayer.IsCompanionUnlock(1));
		Assert.True(mGame.mPlayer.IsAccessoryUnlock(1446));
	}

	// At map level 900 the confirm dialog plays the growth tutorial: 9_3's message, whose OK brings 9_5's,
	// which stays readable beside the finger on the growth button that the dialog then makes (9_5 marked done).
	[Fact]
	public void GrowupConfirmAtLevel900ShowsTutorial93Then95BesideTheGrowthButton()
	{
		mGame.mPlayer.UnlockCompanion(0);
		mGame.mPlayer.SetPlayableMaxLevel(Def.SERIES.SM_FIRST, 900);
		Open<GrowupPartnerConfirmDialog>().Init(null, 0, false, AccessoryData.ACCESSORY_TYPE.GROWUP);
		Tap(TutorialMessage(Def.TUTORIAL_INDEX.MAP_LEVEL9_3).gameObject, "ButtonPositive");
		TutorialMessageDialog message = TutorialMessage(Def.TUTORIAL_INDEX.MAP_LEVEL9_5);
		EngineHost.RunFrames(30);
		Assert.False(message.IsClosing());
		Assert.True(mGame.mTutorialManager.IsTutorialCompleted(Def.TUTORIAL_INDEX.MAP_LEVEL9_5));
		Assert.Equal(GameObject.Find("ButtonPlay").transform.position.x, GameObject.Find("TutorialFinger").transform.position.x, 3);
	}

	// Select picks the partner, confirm answers PLAY, and the result raises its level by one,
	// spends one growth item and saves.
	[Fact]
	public void GrowupSelectConfirmResultRaisesLevelSpendsItemAndSaves()
	{
		mGame.mPlayer.UnlockCompanion(0);
		mGame.mPlayer.SetItemCount(Def.ITEM_CATEGORY.CONSUME, (int)Def.SURPPORT_ITEM.GROWTH, 2);

		GrowupPartnerSelectDialog select = Open<GrowupPartnerSelectDialog>();
		select.Init(false);
		int picked = -1;
		select.SetClosedCallback(i => { if (i == GrowupPartnerSelectDialog.SELECT_ITEM.PLAY) picked = select.SelectedPartnerNo; });
		EngineHost.RunFrames(30);
		UICamera.Tap(FindAny(select.gameObject, "Icon_0"));
		EngineHost.RunFrames(60);
		Assert.Equal(0, picked);

		GrowupPartnerConfirmDialog confirm = Open<GrowupPartnerConfirmDialog>();
		confirm.Init(null, picked, false, AccessoryData.ACCESSORY_TYPE.GROWUP);
		GrowupPartnerConfirmDialog.SELECT_ITEM answer = GrowupPartnerConfirmDialog.SELECT_ITEM.CANCEL;
		confirm.SetClosedCallback(i => answer = i);
		EngineHost.RunFrames(30);
		UICamera.Tap(FindAny(confirm.gameObject, "ButtonPlay"));
		EngineHost.RunFrames(60);
		Assert.Equal(GrowupPartnerConfirmDialog.SELECT_ITEM.PLAY, answer);

		GrowupResultDialog result = Open<GrowupResultDialog>();
		result.Init(null, picked, true, AccessoryData.ACCESSORY_TYPE.GROWUP);
		Assert.Equal(2, mGame.mPlayer.GetCompanionLevel(0));
		Assert.Equal(1, mGame.mPlayer.GrowUp);
		int closed = 0;
		result.SetClosedCallback(i => closed++);
		EngineHost.RunFrames(120);
		Tap(result.gameObject, "ButtonOK");
		EngineHost.RunFrames(60);
		Assert.Equal(1, closed);

		mGame.LoadPlayerData();
		Assert.Equal(2, mGame.mPlayer.GetCompanionLevel(0));
		Assert.Equal(1, mGame.mPlayer.GrowUp);
	}
}
