using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;
using static TestScene;

[Collection("Engine")]
public class LabyrinthBingoTests
{
	private readonly GameMain mGame;
	private readonly string mDir;

	public LabyrinthBingoTests()
	{
		mGame = Boot("laby");
		mDir = Application.persistentDataPath;
	}

	// The shipped labyrinth event (4) as the current event, course 0, playing stage 1.
	private PlayerEventData StartLabyrinth()
	{
		SMEventPageData page = mGame.LoadEventPageData(4);
		mGame.mPlayer.Data.CurrentEventID = 4;
		PlayerEventData data = new PlayerEventData();
		data.NewCreate(4, (short)page.MapDataList.Count, page.EventSetting.EventType);
		mGame.mPlayer.Data.SetMapData(4, data);
		mGame.mCurrentStage = new SMStageDataImpl { Series = Def.SERIES.SM_EV, EventID = 4, StageNumber = Def.GetStageNo(0, 1, 0) };
		return data;
	}

	// The shipped data reads back with its labyrinth courses, stages and bingo settings.
	[Fact]
	public void ShippedLabyrinthAndBingoDataDeserialize()
	{
		SMEventPageData labyrinth = mGame.LoadEventPageData(4);
		Assert.Equal(Def.EVENT_TYPE.SM_LABYRINTH, labyrinth.EventSetting.EventType);
		Assert.Equal(15, labyrinth.EventCourseList[0].CourseBonusRate);
		Assert.Equal(10, labyrinth.EventCourseList[0].JewelUpChanceCondition);
		Assert.Equal(10, labyrinth.GetLabyrinthStageSetting(2, 0, 0).ItemAmount);
		SMEventPageData bingo = mGame.LoadEventPageData(5);
		Assert.Equal(Def.EVENT_TYPE.SM_BINGO, bingo.EventSetting.EventType);
		Assert.Equal(3, bingo.BingoMapSetting.FirstGetBingoNum);
		Assert.Equal(9, bingo.BingoStageList.Count);
	}

	// A first clear of stage 1 with 40 gems on course 0 (x1.5): the dialog counts 40 + 20 course bonus
	// + 5 first-clear gems, records the clear and reports the breakdown when closed.
	[Fact]
	public void LabyrinthResultDialogCountsTheGemsAndRecordsTheClear()
	{
		PlayerEventData data = StartLabyrinth();
		LabyrinthResultDialog dialog = Open<LabyrinthResultDialog>();
		dialog.Init(40, 0, 0, false, null, LabyrinthResultDialog.DISPLAY_TYPE.RESULT);
		Dictionary<LabyrinthResultDialog.CALLBACK_BREAKDOWN, int> got = new Dictionary<LabyrinthResultDialog.CALLBACK_BREAKDOWN, int>();
		dialog.SetCallback(LabyrinthResultDialog.SELECT_ITEM.OnClosed, (total, parts) =>
		{
			foreach (var p in parts)
			{
				got[p.Key] = p.Value;
			}
		});
		EngineHost.RunFrames(600);
		GameObject chance = FindAny(mGame.mAnchor.gameObject, "ButtonCancel");
		if (chance != null)
		{
			UICamera.Tap(chance);
			EngineHost.RunFrames(600);
		}
		Assert.Contains((short)100, data.LabyrinthData.ClearedStages[0]);
		UICamera.Tap(FindAny(dialog.gameObject, "Button"));
		EngineHost.RunFrames(120);
		Assert.Equal(40, got[LabyrinthResultDialog.CALLBACK_BREAKDOWN.IN_PUZZLE]);
		Assert.Equal(20, got[LabyrinthResultDialog.CALLBACK_BREAKDOWN.COURSE_BONUS]);
		Assert.Equal(0, got[LabyrinthResultDialog.CALLBACK_BREAKDOWN.DOUBLE_UP_CHANCE]);
		Assert.Equal(5, got[LabyrinthResultDialog.CALLBACK_BREAKDOWN.FIRST_CLEAR]);
	}
	// A lost stage shows the gems won so far; give-up reports NONE, continue with enough gems CONTINUE.
	[Theory]
	[InlineData("ButtonGiveUp", LoseDialog.SELECT_ITEM.NONE)]
	[InlineData("ButtonContinue", LoseDialog.SELECT_ITEM.CONTINUE)]
	public void LabyrinthLoseDialogShowsTheGemsAndTheContinueOffer(string button, LoseDialog.SELECT_ITEM expected)
	{
		StartLabyrinth();
		LabyrinthLoseDialog dialog = Open<LabyrinthLoseDialog>();
		dialog.Init(37, false, 0, Def.STAGE_LOSE_REASON.NO_MORE_MOVES, false);
		List<LoseDialog.SELECT_ITEM> got = new List<LoseDialog.SELECT_ITEM>();
		dialog.SetClosedCallback(i => got.Add(i));
		EngineHost.RunFrames(60);
		Assert.Equal(37, FindAny(dialog.gameObject, "Num").GetComponent<NumberImageString>().GetNum());
		UICamera.Tap(FindAny(dialog.gameObject, button));
		EngineHost.RunFrames(60);
		Assert.Equal(new List<LoseDialog.SELECT_ITEM> { expected }, got);
	}

	// The retry question on a labyrinth stage shows the gems at stake and answers yes or no.
	[Theory]
	[InlineData("ButtonPositive", ConfirmImageDialog.SELECT_ITEM.POSITIVE)]
	[InlineData("ButtonNegative", ConfirmImageDialog.SELECT_ITEM.NEGATIVE)]
	public void LabyrinthRetryDialogShowsTheGemsAndAnswers(string button, ConfirmImageDialog.SELECT_ITEM expected)
	{
		LabyrinthRetryDialog dialog = Util.CreateGameObject("ConfirmImageDialog", mGame.mAnchor.gameObject).AddComponent<LabyrinthRetryDialog>();
		dialog.Init(25, "Retry", "A", "B", "icon", ConfirmImageDialog.CONFIRM_IMAGE_DIALOG_STYLE.YES_NO, true);
		List<ConfirmImageDialog.SELECT_ITEM> got = new List<ConfirmImageDialog.SELECT_ITEM>();
		dialog.SetClosedCallback(i => got.Add(i));
		EngineHost.RunFrames(60);
		Assert.Equal("25", FindAny(dialog.gameObject, "Label").GetComponent<UILabel>().text);
		UICamera.Tap(FindAny(dialog.gameObject, button));
		EngineHost.RunFrames(60);
		Assert.Equal(new List<ConfirmImageDialog.SELECT_ITEM> { expected }, got);
	}

	// In the labyrinth state, the pause's retry and give-up ask through LabyrinthRetryDialog with the
	// gems won so far; yes answers RETRY or GIVEUP.
	[Theory]
	[InlineData("ButtonRetry", StageStartDialog.SELECT_ITEM.RETRY)]
	[InlineData("ButtonGiveup", StageStartDialog.SELECT_ITEM.GIVEUP)]
	public void StageStartDialogOnALabyrinthStageAsksThroughLabyrinthRetryDialog(string button, StageStartDialog.SELECT_ITEM expected)
	{
		StartLabyrinth();
		StartState<GameStateEventLabyrinth>(4);
		StageStartDialog dialog = Open<StageStartDialog>();
		dialog.Init(25, StageStartDialog.MODE.MOVE_PAUSE);
		List<StageStartDialog.SELECT_ITEM> got = new List<StageStartDialog.SELECT_ITEM>();
		dialog.SetClosedCallback(i => got.Add(i));
		EngineHost.RunFrames(30);
		UICamera.Tap(FindAny(dialog.gameObject, button));
		EngineHost.RunFrames(30);
		LabyrinthRetryDialog confirm = mGame.mAnchor.GetComponentInChildren<LabyrinthRetryDialog>();
		Assert.Equal("25", FindAny(confirm.gameObject, "Label").GetComponent<UILabel>().text);
		UICamera.Tap(FindAny(confirm.gameObject, "ButtonPositive"));
		EngineHost.RunFrames(90);
		Assert.Equal(new List<StageStartDialog.SELECT_ITEM> { expected }, got);
	}

	// Re-lottery answers OK and NG; with hearts short, OK opens BuyHeartDialog instead of closing.
	[Fact]
	public void ReLotteryDialogAnswersAndOpensBuyHeartWhenHeartsAreShort()
	{
		StartLabyrinth();
		ReLotteryDialog dialog = Open<ReLotteryDialog>();
		dialog.Init(ReLotteryDialog.MODE.HEART_LESS, 1, string.Empty);
		List<ReLotteryDialog.SELECT_ITEM> got = new List<ReLotteryDialog.SELECT_ITEM>();
		dialog.SetClosedCallback(i => got.Add(i));
		EngineHost.RunFrames(60);
		UICamera.Tap(FindAny(dialog.gameObject, "ButtonOK"));
		EngineHost.RunFrames(30);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<BuyHeartDialog>());
		Assert.Empty(got);

		ReLotteryDialog second = Util.CreateGameObject("ReLotteryDialog2", mGame.mAnchor.gameObject).AddComponent<ReLotteryDialog>();
		second.Init(ReLotteryDialog.MODE.HEART, 1, string.Empty);
		second.SetClosedCallback(i => got.Add(i));
		EngineHost.RunFrames(60);
		UICamera.Tap(FindAny(second.gameObject, "ButtonOK"));
		EngineHost.RunFrames(60);
		Assert.Equal(new List<ReLotteryDialog.SELECT_ITEM> { ReLotteryDialog.SELECT_ITEM.OK }, got);
	}

	// Each guide step 0-5 shows its own title and returns its number to the callback on OK.
	[Fact]
	public void BingoGuideDialogShowsEachStepAndReturnsIt()
	{
		mGame.LoadEventPageData(5);
		mGame.mPlayer.Data.CurrentEventID = 5;
		List<int> got = new List<int>();
		for (int step = 0; step <= 5; step++)
		{
			BingoGuideDialog dialog = Open<BingoGuideDialog>();
			dialog.Init(step);
			dialog.SetClosedCallback(i => got.Add(i));
			EngineHost.RunFrames(60);
			Assert.NotNull(FindAny(dialog.gameObject, "Img"));
			UICamera.Tap(FindAny(dialog.gameObject, "ButtonOK"));
			EngineHost.RunFrames(60);
		}
		Assert.Equal(new List<int> { 0, 1, 2, 3, 4, 5 }, got);
	}

	// The labyrinth progress (gems, cleared stages, course status) survives the save file format.
	[Fact]
	public void PlayerEventLabyrinthDataSurvivesBinary()
	{
		PlayerEventData data = StartLabyrinth();
		data.LabyrinthData.JewelAmount = 123;
		data.LabyrinthData.CourseStageStatus[100] = Player.STAGE_STATUS.CLEAR;
		Assert.True(data.LabyrinthData.ClearStageProcess(0, 200, true));
		Assert.False(data.LabyrinthData.ClearStageProcess(0, 200, true));
		string path = Path.Combine(mDir, "labyrinth.bin");
		using (JALTAROBinaryWriter writer = new JALTAROFileBinaryWriter(path))
		{
			data.SerializeToBinary(writer);
		}
		PlayerEventData back = new PlayerEventData();
		back.DeserializeFromBinary(new JALTAROMemoryBinaryReader(File.ReadAllBytes(path)), 1290);
		Assert.Equal(123, back.LabyrinthData.JewelAmount);
		Assert.Equal(Player.STAGE_STATUS.CLEAR, back.LabyrinthData.CourseStageStatus[100]);
		Assert.Contains((short)200, back.LabyrinthData.ClearedStages[0]);
	}

	// The game state as GameStateManager makes it (an object of its own; Start loads it), waited until loaded.
	private T StartState<T>(int a_eventID) where T : GameStateSMMapBase
	{
		mGame.mPlayer.Data.CurrentEventID = a_eventID;
		T state = new GameObject(typeof(T).Name).AddComponent<T>();
		for (int i = 0; i < 600 && !state.isLoadFinished(); i++)
		{
			EngineHost.RunFrame();
		}
		EngineHost.RunFrames(5);
		return state;
	}

	// The course map shows each course with its saved status (course 1 cleared, course 2 locked with
	// the hint bubble, the line between locked); UnlockCourse opens course 2.
	[Fact]
	public void LabyrinthStateShowsTheCourseMapAndUnlockCourseOpensTheNext()
	{
		PlayerEventData data = StartLabyrinth();
		data.LabyrinthData.CourseStageStatus[100] = Player.STAGE_STATUS.CLEAR;
		GameStateEventLabyrinth state = StartState<GameStateEventLabyrinth>(4);
		SMEventLabyrinthPageA page = state.Page;
		MapStageButton first = page.GetStageButton(100);
		EventLabyrinthCourseButton second = page.GetStageButton(200) as EventLabyrinthCourseButton;
		Assert.Equal(Player.STAGE_STATUS.CLEAR, first.Mode);
		Assert.Equal(Player.STAGE_STATUS.LOCK, second.Mode);
		Assert.NotNull(FindAny(second.gameObject, "Fukidashi"));
		Assert.Null(FindAny(first.gameObject, "Fukidashi"));
		Assert.IsType<EventLabyrinthCourseLine>(page.GetLine(100));

		RunRoutine(page, page.UnlockCourse(200));
		Assert.Equal(Player.STAGE_STATUS.UNLOCK, second.Mode);
		Assert.Null(FindAny(second.gameObject, "Fukidashi"));
	}

	private static System.Collections.IEnumerator Wrap(System.Collections.IEnumerator a_routine, Action a_done)
	{
		yield return a_routine;
		a_done();
	}

	// Records the messages the cockpit's buttons send to the game state's object.
	private class StateMessages : MonoBehaviour
	{
		public List<string> Got = new List<string>();
		private void OnRestartCourse() { Got.Add("OnRestartCourse"); }
		private void OnRewardList() { Got.Add("OnRewardList"); }
		private void OnReLotteryButtonPushed() { Got.Add("OnReLotteryButtonPushed"); }
	}

	// The cockpit shows the event's partner and how many gems are still wanted for the next reward;
	// stage select shows the restart and back-to-course buttons, course select the back-to-map
	// button; restart and reward list go to the state.
	[Fact]
	public void LabyrinthCockpitShowsTheGemsSwitchesModesAndSendsItsButtonsOn()
	{
		PlayerEventData data = StartLabyrinth();
		data.LabyrinthData.JewelAmount = 80;
		GameStateEventLabyrinth state = StartState<GameStateEventLabyrinth>(4);
		StateMessages got = state.gameObject.AddComponent<StateMessages>();
		GameObject root = FindAny(mGame.mRoot.gameObject, "CockpitRoot");
		Assert.Same(mGame.mCompanionData[state.EventPageData.CharacterMapSetting.EventCockpitCharaID_1], Assert.Single(state.MapPageRoot.GetComponentsInChildren<Partner>()).mData);
		// the shipped rewards come at 50, 150 and 300 gems: 70 more for the next
		Assert.Equal(string.Format(Localization.Get("Labyrinth_CharacterIncentive_02"), 70), FindAny(FindAny(root, "Progress"), "Label").GetComponent<UILabel>().text);
		Assert.False(FindAny(root, "Restart").activeSelf);
		Assert.True(FindAny(root, "Back").activeSelf);

		state.Cockpit.SetStageSelectMode(true);
		Assert.True(FindAny(root, "Restart").activeSelf);
		Assert.True(FindAny(root, "Back2").activeSelf);
		Assert.False(FindAny(root, "Back").activeSelf);
		UICamera.Tap(FindAny(root, "Restart"));
		UICamera.Tap(FindAny(root, "RewardImage"));
		EngineHost.RunFrames(2);
		Assert.Equal(new List<string> { "OnRestartCourse", "OnRewardList" }, got.Got);

		state.Cockpit.SetCourseSelectMode();
		Assert.False(FindAny(root, "Restart").activeSelf);
		Assert.False(FindAny(root, "Back2").activeSelf);
		Assert.True(FindAny(root, "Back").activeSelf);
	}

	// The reward list of the labyrinth loads its pictures, then lists the shipped rewards (at 50, 150
	// and 300 gems) under the gems collected.
	[Fact]
	public void RewardListDialogListsTheLabyrinthRewards()
	{
		StartLabyrinth().LabyrinthData.JewelAmount = 80;
		GameStateEventLabyrinth state = StartState<GameStateEventLabyrinth>(4);
		RewardListDialog dialog = Open<RewardListDialog>();
		RunUntil(() => !dialog.IsBusy);
		List<string> points = new List<string>();
		foreach (Transform jewel in dialog.GetComponentsInChildren<Transform>())
		{
			if (jewel.name == "Jewel")
			{
				points.Add(jewel.parent.Find("Label").GetComponent<UILabel>().text);
			}
		}
		Assert.Equal(new List<string> { "50", "150", "300" }, points);
		Assert.NotNull(FindAny(FindAny(dialog.gameObject, "PossessFrame"), "Label"));
	}

	// The episode collection of an event opens its list and shows its return button.
	[Fact]
	public void DemoCollectionDialogOpensTheEventsEpisodes()
	{
		GameStateEventLabyrinth state = StartState<GameStateEventLabyrinth>(4);
		DemoCollectionDialog dialog = Open<DemoCollectionDialog>();
		dialog.Init(state, state.EventPageData);
		RunUntil(() => Find(dialog.gameObject, "ButtonCancel") != null);
		Assert.NotNull(Find(dialog.gameObject, "episode"));
	}

	// An animation of a_frames frames whose part "change_btnXX_Mroot" is where the clear ends,
	// read from a resources folder of the test's own under the key a_key.
	private SsAnimation LoadTestAnimation(string a_key, int a_frames)
	{
		string folder = Path.Combine(mDir, "Resources");
		Directory.CreateDirectory(Path.Combine(folder, "SsAnimations"));
		File.WriteAllText(Path.Combine(folder, "SsAnimations", a_key + "_ssa.json"),
			"{\"EndFrame\": " + a_frames + ", \"PartList\": [ { \"Name\": \"change_btnXX_Mroot\" } ] }");
		Res.ResSsAnimationDict[a_key] = new Res.SsAnimDictInfo("SsAnimations/" + a_key + "_ssa", "", false);
		string shipped = EngineHost.ResourcesFolder;
		EngineHost.ResourcesFolder = folder;
		SsAnimation anime = ResourceManager.LoadSsAnimation(a_key).SsAnime;
		EngineHost.ResourcesFolder = shipped;
		return anime;
	}

	private static void RunRoutine(MonoBehaviour a_owner, System.Collections.IEnumerator a_routine)
	{
		bool done = false;
		a_owner.StartCoroutine(Wrap(a_routine, () => done = true));
		for (int i = 0; i < 600 && !done; i++)
		{
			EngineHost.RunFrame();
		}
		Assert.True(done);
	}

	// A stage button stops on the lock frame, loops open, stops cleared; a reserved change keeps the
	// old look until ClearProcess / UnlockProcess plays it.
	[Fact]
	public void LabyrinthStageButtonShowsItsStatusAndPlaysClearAndUnlock()
	{
		StartLabyrinth();
		mGame.mPlayer.Data.CurrentSeries = Def.SERIES.SM_EV;
		SsAnimation anime = LoadTestAnimation("TEST_LABYRINTH_STAGEBUTTON", 60);
		anime.PartList[0].UserDataKeys[5] = "CLEAR_FINISH";
		JALTAROImage atlas = ResourceManager.LoadImage("EVENTLABYRINTH").Image;
		Func<Player.STAGE_STATUS, EventLabyrinthButton.StatusChangeType, EventLabyrinthButton> make = (status, change) =>
		{
			EventLabyrinthButton b = Util.CreateGameObject("Stage", mGame.mAnchor.gameObject).AddComponent<EventLabyrinthButton>();
			b.SetStatusTypeReserved(change);
			b.Init(Vector3.zero, 1f, Def.GetStageNo(1, 0), 0, status, atlas, "TEST_LABYRINTH_STAGEBUTTON");
			return b;
		};
		EventLabyrinthButton locked = make(Player.STAGE_STATUS.LOCK, EventLabyrinthButton.StatusChangeType.NONE);
		EventLabyrinthButton open = make(Player.STAGE_STATUS.UNLOCK, EventLabyrinthButton.StatusChangeType.NONE);
		EventLabyrinthButton cleared = make(Player.STAGE_STATUS.CLEAR, EventLabyrinthButton.StatusChangeType.NONE);
		EngineHost.RunFrames(2);
		Assert.Equal(EventLabyrinthButton.FRAME_LOCK, (int)locked._sprite.AnimFrame);
		Assert.False(locked._sprite.IsPlaying());
		Assert.True(open._sprite.IsPlaying());
		Assert.True(open._sprite.AnimFrame >= EventLabyrinthButton.FRAME_UNLOCK_LOOP);
		Assert.Equal(EventLabyrinthButton.FRAME_CLEAR_STOP, (int)cleared._sprite.AnimFrame);

		EventLabyrinthButton toClear = make(Player.STAGE_STATUS.CLEAR, EventLabyrinthButton.StatusChangeType.TO_CLEAR);
		Assert.Equal(EventLabyrinthButton.FRAME_CLEAR, (int)toClear._sprite.AnimFrame);
		RunRoutine(toClear, toClear.ClearProcess());
		Assert.Equal(EventLabyrinthButton.FRAME_CLEAR_STOP, (int)toClear._sprite.AnimFrame);
		Assert.False(toClear._sprite.IsPlaying());

		EventLabyrinthButton toOpen = make(Player.STAGE_STATUS.UNLOCK, EventLabyrinthButton.StatusChangeType.TO_UNLOCK);
		Assert.Equal(EventLabyrinthButton.FRAME_LOCK, (int)toOpen._sprite.AnimFrame);
		RunRoutine(toOpen, toOpen.UnlockProcess());
		Assert.True(toOpen._sprite.IsPlaying());
		Assert.True(toOpen._sprite.AnimFrame >= EventLabyrinthButton.FRAME_UNLOCK_LOOP);
	}

	// Both course map parts build the accessory, the road block before stage 3, the mask and the
	// spawner, which sends out a moving object after about five seconds.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void LabyrinthMapPartsBuildAccessoriesRoadBlocksMasksAndSpawners(bool a_partB)
	{
		StartLabyrinth();
		mGame.mPlayer.Data.CurrentSeries = Def.SERIES.SM_EV;
		GameStateSMMapBase state = StartState<GameStateSMMapBase>(4);

		SMMapSsData route = new SMMapSsData();
		route.MapAccessoryPosList["accessory_acc1_0"] = new SsMapEntity { Name = "accessory_acc1", AnimeKey = "acc1", Scale = Vector3.one, EnableDisplay = true };
		route.MapRBPosList["rb_3_0"] = new SsMapEntity { Name = "rb_3", AnimeKey = "3", Scale = Vector3.one };
		route.MapMaskList["mask_a_0"] = new SsMapEntity { Name = "mask_a", AnimeKey = "a", Scale = Vector3.one };
		route.MapMoveObjectPosList["move_bird_0"] = new SsMapEntity { Name = "move_bird", AnimeKey = "bird", Scale = Vector3.one };
		GameObject go = Util.CreateGameObject("MapGO1", state.MapPageRoot);
		SMMapPart part = a_partB ? (SMMapPart)go.AddComponent<SMEventLabyrinthPartB>() : go.AddComponent<SMEventLabyrinthPartA>();
		part.SetGameState(state, null, state.EventPageData);
		part.Init(Def.SERIES.SM_EV, 0, Vector3.one, null, null, null, null, true, true);
		RunRoutine(part, part.Active(route, 0, false));
		Assert.False(part.IsActivating);
		Assert.Single(go.GetComponentsInChildren<MapAccessory>());
		Assert.Single(go.GetComponentsInChildren<MapRoadBlock>());
		Assert.Single(go.GetComponentsInChildren<MapMask>());
		EngineHost.RunFrames(400);
		Assert.NotNull(FindAny(state.MapPageRoot, "MovableObject"));
	}

	// The bingo state's cockpit shows the event's partner, the total bingo count in two digits and the
	// re-lottery button, which goes to the state while enabled.
	[Fact]
	public void BingoCockpitShowsTheTotalBingoCountAndTheReLotteryButton()
	{
		GameStateEventBingo state = StartState<GameStateEventBingo>(5);
		StateMessages got = state.gameObject.AddComponent<StateMessages>();
		GameObject root = FindAny(mGame.mRoot.gameObject, "CockpitRoot");
		Assert.Same(mGame.mCompanionData[state.EventPageData.BingoMapSetting.EventCockpitCharaID], Assert.Single(state.MapPageRoot.GetComponentsInChildren<Partner>()).mData);
		Assert.Equal("event01_num0", FindAny(root, "Mole1").GetComponent<UISprite>().spriteName);
		Assert.Null(FindAny(root, "Mole10"));

		state.Cockpit.SetTotalBingoNum(23);
		state.Cockpit.CreateEventTitleBoard();
		EngineHost.RunFrames(2);
		Assert.Equal("event01_num3", FindAny(root, "Mole1").GetComponent<UISprite>().spriteName);
		Assert.Equal("event01_num2", FindAny(root, "Mole10").GetComponent<UISprite>().spriteName);

		UICamera.Tap(FindAny(root, "ReLottery"));
		EngineHost.RunFrames(2);
		Assert.Equal(new List<string> { "OnReLotteryButtonPushed" }, got.Got);
		state.Cockpit.UpdateReLotteryButton(false);
		Assert.False(FindAny(root, "ReLottery").GetComponent<BoxCollider>().enabled);
	}
}
