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
	// A lost labyrinth stage shows the gems won so far. With fewer gems than the continue costs (the
	// segment profile's continue item: 9), Continue says so; once that notice is closed both buttons answer
	// again: Continue says so again, Give up closes the dialog with NONE.
	[Fact]
	public void LabyrinthLoseDialogButtonsAnswerAfterTheNotEnoughGemsNotice()
	{
		OpenEvent<GameStateEventLabyrinth>(4, GameStateManager.GAME_STATE.EVENT_LABYRINTH);
		// the stage as the puzzle of course 1's stage 1 has it
		mGame.mCurrentStage = new SMStageDataImpl { Series = Def.SERIES.SM_EV, EventID = 4, StageNumber = Def.GetStageNo(0, 1, 0) };
		LabyrinthLoseDialog dialog = Open<LabyrinthLoseDialog>();
		dialog.Init(37, false, 0, Def.STAGE_LOSE_REASON.NO_MORE_MOVES, false);
		List<LoseDialog.SELECT_ITEM> got = new List<LoseDialog.SELECT_ITEM>();
		dialog.SetClosedCallback(i => got.Add(i));
		EngineHost.RunFrames(60);
		Assert.Equal(37, FindAny(dialog.gameObject, "Num").GetComponent<NumberImageString>().GetNum());
		Assert.Equal("9", FindAny(dialog.gameObject, "Price").GetComponent<UILabel>().text);
		for (int i = 0; i < 2; i++)
		{
			UICamera.Tap(FindAny(dialog.gameObject, "ButtonContinue"));
			EngineHost.RunFrames(60);
			ConfirmDialog notice = UnityEngine.Object.FindObjectOfType<ConfirmDialog>();
			Assert.Equal(Localization.Get("NoMoreSD_Title"), FindAny(notice.gameObject, "Title").GetComponent<UILabel>().text);
			UICamera.Tap(FindAny(notice.gameObject, "ButtonPositive"));
			EngineHost.RunFrames(60);
			Assert.Null(UnityEngine.Object.FindObjectOfType<ConfirmDialog>());
		}
		Assert.Empty(got);
		UICamera.Tap(FindAny(dialog.gameObject, "ButtonGiveUp"));
		EngineHost.RunFrames(60);
		Assert.Equal(new List<LoseDialog.SELECT_ITEM> { LoseDialog.SELECT_ITEM.NONE }, got);
	}

	// The retry question on a labyrinth stage shows the gems at stake and answers yes or no.
	[Fact]
	public void LabyrinthRetryDialogShowsTheGemsAndAnswers()
	{
		LabyrinthRetryDialog dialog = Util.CreateGameObject("ConfirmImageDialog", mGame.mAnchor.gameObject).AddComponent<LabyrinthRetryDialog>();
		dialog.Init(25, "Retry", "A", "B", "icon", ConfirmImageDialog.CONFIRM_IMAGE_DIALOG_STYLE.YES_NO, true);
		List<ConfirmImageDialog.SELECT_ITEM> got = new List<ConfirmImageDialog.SELECT_ITEM>();
		dialog.SetClosedCallback(i => got.Add(i));
		EngineHost.RunFrames(60);
		Assert.Equal("25", FindAny(dialog.gameObject, "Label").GetComponent<UILabel>().text);
		// the labyrinth atlas, not loaded before, was waited for
		Assert.NotNull(FindAny(dialog.gameObject, "Image").GetComponent<UISprite>().atlas);
		UICamera.Tap(FindAny(dialog.gameObject, "ButtonPositive"));
		EngineHost.RunFrames(60);
		Assert.Equal(new List<ConfirmImageDialog.SELECT_ITEM> { ConfirmImageDialog.SELECT_ITEM.POSITIVE }, got);
	}

	// In the labyrinth state, the pause's title is the labyrinth's and its retry asks through
	// LabyrinthRetryDialog with the gems won so far; yes answers RETRY.
	[Fact]
	public void StageStartDialogOnALabyrinthStageAsksThroughLabyrinthRetryDialog()
	{
		StartLabyrinth();
		OpenEvent<GameStateEventLabyrinth>(4, GameStateManager.GAME_STATE.EVENT_LABYRINTH);
		StageStartDialog dialog = Open<StageStartDialog>();
		dialog.Init(25, StageStartDialog.MODE.MOVE_PAUSE);
		List<StageStartDialog.SELECT_ITEM> got = new List<StageStartDialog.SELECT_ITEM>();
		dialog.SetClosedCallback(i => got.Add(i));
		EngineHost.RunFrames(30);
		Assert.Equal("Labyrinth1", Text(dialog.gameObject, "Title"));
		UICamera.Tap(FindAny(dialog.gameObject, "ButtonRetry"));
		EngineHost.RunFrames(30);
		LabyrinthRetryDialog confirm = mGame.mAnchor.GetComponentInChildren<LabyrinthRetryDialog>();
		Assert.Equal("25", FindAny(confirm.gameObject, "Label").GetComponent<UILabel>().text);
		UICamera.Tap(FindAny(confirm.gameObject, "ButtonPositive"));
		EngineHost.RunFrames(90);
		Assert.Equal(new List<StageStartDialog.SELECT_ITEM> { StageStartDialog.SELECT_ITEM.RETRY }, got);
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

	// The event's state as the missing map opens it: the player's current event, then GameStateManager;
	// waited until loaded and its cockpit answers.
	private T OpenEvent<T>(int a_eventID, GameStateManager.GAME_STATE a_state) where T : GameStateSMMapBase
	{
		GameStateManager manager = GameObject.Find("GameStateManager").GetComponent<GameStateManager>();
		GameState before = manager.mGameState;
		mGame.mPlayer.Data.CurrentEventID = a_eventID;
		manager.SetNextGameState(a_state);
		RunUntil(() => manager.mGameState != before && manager.mGameState is T && manager.mGameState.isLoadFinished());
		Cockpit cockpit = manager.mGameState.GetComponentInChildren<Cockpit>();
		RunUntil(() => cockpit == null || cockpit.IsMain());
		EngineHost.RunFrames(5);
		return (T)manager.mGameState;
	}

	// taps a course on the labyrinth's course map and waits for its stage map
	private SMEventLabyrinthPageB TapCourse(GameStateEventLabyrinth a_state, int a_course)
	{
		UICamera.Tap(a_state.Page.GetStageButton(Def.GetStageNo(a_course, 0)).gameObject);
		RunUntil(() => Find(mGame.mRoot.gameObject, "Back2") != null);
		return a_state.MapPageRoot.GetComponentInChildren<SMEventLabyrinthPageB>();
	}

	// A course tap on the labyrinth's course map selects that course and shows its stages: the first open,
	// the rest locked, the lines to them locked. The cockpit then shows the course (x1.5 bonus), the restart
	// (nothing to restart yet) and the way back to the courses. The locked course 2 does not answer.
	[Fact]
	public void LabyrinthCourseTapSelectsTheCourseAndShowsItsStages()
	{
		GameStateEventLabyrinth state = OpenEvent<GameStateEventLabyrinth>(4, GameStateManager.GAME_STATE.EVENT_LABYRINTH);
		UICamera.Tap(state.Page.GetStageButton(200).gameObject);
		EngineHost.RunFrames(5);
		Assert.True(state.IsInCourseSelect);

		SMEventLabyrinthPageB page = TapCourse(state, 1);
		Assert.False(state.IsInCourseSelect);
		Assert.False(state.IsNewCourseUnlocked);
		Assert.Equal(Player.STAGE_STATUS.UNLOCK, page.GetStageButton(100).Mode);
		for (int main = 2; main <= 4; main++)
		{
			Assert.Equal(Player.STAGE_STATUS.LOCK, page.GetStageButton(Def.GetStageNo(main, 0)).Mode);
			Assert.Equal(Player.STAGE_STATUS.LOCK, ((EventLabyrinthLine)page.GetLine(Def.GetStageNo(main, 0))).mStatus);
		}
		Assert.IsType<EventLabyrinthButton>(page.GetStageButton(100));
		Assert.False(state.Page.gameObject.activeSelf);
		GameObject root = FindAny(mGame.mRoot.gameObject, "CockpitRoot");
		Assert.Equal("1.5", FindAny(root, "Value").GetComponent<UILabel>().text);
		Assert.False(FindAny(root, "Restart").GetComponent<JellyImageButton>().IsEnable());
		Assert.False(FindAny(root, "Back").activeSelf);
	}

	// The labyrinth cockpit's buttons, after a run through course 1's four stages: the reward list lists the
	// rewards at 50, 150 and 300 gems; Back2 goes back to the courses and, the course being cleared, records
	// it cleared and course 2 open (saved) and opens it, so course 2 can be chosen (x1.0, nothing to restart);
	// Restart on course 1 clears the run, its stage 2 locked again; Back leaves for the map state.
	[Fact]
	public void LabyrinthCockpitButtonsDoWhatTheirNamesSay()
	{
		GameStateEventLabyrinth state = OpenEvent<GameStateEventLabyrinth>(4, GameStateManager.GAME_STATE.EVENT_LABYRINTH);
		PlayerEventData data;
		mGame.mPlayer.Data.GetMapData(Def.SERIES.SM_EV, 4, out data);
		// what the four stage results of the run record (LabyrinthResultDialog)
		for (int main = 1; main <= 4; main++)
		{
			data.LabyrinthData.ClearStageProcess(0, Def.GetStageNo(main, 0));
		}
		GameObject root = FindAny(mGame.mRoot.gameObject, "CockpitRoot");
		SMEventLabyrinthPageB page = TapCourse(state, 1);
		Assert.Equal(Player.STAGE_STATUS.CLEAR, page.GetStageButton(400).Mode);
		Assert.True(state.IsNewCourseUnlocked);
		Assert.True(FindAny(root, "Restart").GetComponent<JellyImageButton>().IsEnable());

		UICamera.Tap(FindAny(root, "RewardImage"));
		RewardListDialog list = null;
		RunUntil(() => (list = UnityEngine.Object.FindObjectOfType<RewardListDialog>()) != null && !list.IsBusy);
		List<string> points = new List<string>();
		foreach (Transform jewel in list.GetComponentsInChildren<Transform>())
		{
			if (jewel.name == "Jewel")
			{
				points.Add(jewel.parent.Find("Label").GetComponent<UILabel>().text);
			}
		}
		Assert.Equal(new List<string> { "50", "150", "300" }, points);
		UnityEngine.Object.Destroy(list.gameObject);

		UICamera.Tap(FindAny(root, "Back2"));
		Assert.True(state.IsInCourseSelect);
		Assert.False(state.IsNewCourseUnlocked);
		Assert.True(FindAny(root, "Back").activeSelf);
		RunUntil(() => state.Page.GetStageButton(200).Mode == Player.STAGE_STATUS.UNLOCK);
		mGame.mPlayer.Data.GetMapData(Def.SERIES.SM_EV, 4, out data);
		Assert.Equal(Player.STAGE_STATUS.CLEAR, data.LabyrinthData.CourseStageStatus[100]);
		Assert.Equal(Player.STAGE_STATUS.UNLOCK, data.LabyrinthData.CourseStageStatus[200]);
		Assert.Equal(Player.STAGE_STATUS.UNLOCK, data.LabyrinthData.CourseLineStatus[100]);

		TapCourse(state, 2);
		Assert.Equal(1, data.CourseID);
		Assert.Equal(1, GlobalVariables.Instance.GetLabyrinthData(4).LabyrinthSelectedCourseID);
		Assert.Equal("1.0", FindAny(root, "Value").GetComponent<UILabel>().text);
		Assert.False(FindAny(root, "Restart").GetComponent<JellyImageButton>().IsEnable());
		UICamera.Tap(FindAny(root, "Back2"));

		TapCourse(state, 1);
		UICamera.Tap(FindAny(root, "Restart"));
		RunUntil(() => !FindAny(root, "Restart").GetComponent<JellyImageButton>().IsEnable());
		Assert.False(data.LabyrinthData.CurrentClearedStages.ContainsKey(0));
		Assert.Equal(Player.STAGE_STATUS.LOCK, state.MapPageRoot.GetComponentInChildren<SMEventLabyrinthPageB>().GetStageButton(200).Mode);

		UICamera.Tap(FindAny(root, "Back2"));
		UICamera.Tap(FindAny(root, "Back"));
		RunUntil(() => GameObject.Find("GameStateManager").GetComponent<GameStateManager>().mGameState is GameStateSMMap);
	}

	// A stage of course 1 and one of course 2 each open StageStartDialog with their own board (course 1: score,
	// target 1000; course 2: time limit, target 2000), then go to the puzzle; the puzzle's result after course 2's
	// stage records the clear under course 2.
	[Fact]
	public void LabyrinthCourseStagesOpenTheirOwnBoardsAndRecordClearsUnderTheirCourse()
	{
		PlayerEventData data = StartLabyrinth();
		// a player who has opened course 2 (what Back2 after a cleared course 1 records)
		data.LabyrinthData.CourseStageStatus[200] = Player.STAGE_STATUS.UNLOCK;
		GameStateManager manager = GameObject.Find("GameStateManager").GetComponent<GameStateManager>();
		string[] conditions = { "LC_ClearingConditions00", "LC_ClearingConditions01" };
		for (int course = 1; course <= 2; course++)
		{
			GameStateEventLabyrinth state = OpenEvent<GameStateEventLabyrinth>(4, GameStateManager.GAME_STATE.EVENT_LABYRINTH);
			UICamera.Tap(TapCourse(state, course).GetStageButton(100).gameObject);
			StageStartDialog dialog = null;
			RunUntil(() => (dialog = mGame.mAnchor.GetComponentInChildren<StageStartDialog>()) != null && FindAny(dialog.gameObject, "ScoreDesc") != null);
			Assert.Equal(conditions[course - 1], FindAny(dialog.gameObject, "spritetitle").GetComponent<UISprite>().spriteName);
			Assert.Equal((1000 * course).ToString(), FindAny(dialog.gameObject, "ScoreDesc").GetComponent<UILabel>().text);
			RunUntil(() => manager.mGameState is GameStatePuzzle && manager.mGameState.isLoadFinished());
		}
		LabyrinthResultDialog result = Open<LabyrinthResultDialog>();
		result.Init(40, 0, 0, false, null, LabyrinthResultDialog.DISPLAY_TYPE.RESULT);
		RunUntil(() => data.LabyrinthData.ClearedStages.ContainsKey(1));
		Assert.Equal(new List<short> { 100 }, data.LabyrinthData.ClearedStages[1]);
		Assert.False(data.LabyrinthData.ClearedStages.ContainsKey(0));
	}

	private static System.Collections.IEnumerator Wrap(System.Collections.IEnumerator a_routine, Action a_done)
	{
		yield return a_routine;
		a_done();
	}

	// The episode collection of an event opens its list and shows its return button.
	[Fact]
	public void DemoCollectionDialogOpensTheEventsEpisodes()
	{
		GameStateEventLabyrinth state = OpenEvent<GameStateEventLabyrinth>(4, GameStateManager.GAME_STATE.EVENT_LABYRINTH);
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
		GameStateSMMapBase state = OpenEvent<GameStateEventLabyrinth>(4, GameStateManager.GAME_STATE.EVENT_LABYRINTH);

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

	// The bingo map's cockpit shows the bingos made: none for a new player, one once the sheet's first row
	// (stages 1-3) is cleared. The re-lottery button asks through ReLotteryDialog (no hearts: with the heart
	// shop), held until the answer; No frees it again.
	[Fact]
	public void BingoMapShowsTheBingoTotalAndTheReLotteryButtonAsks()
	{
		GameStateEventBingo state = OpenEvent<GameStateEventBingo>(5, GameStateManager.GAME_STATE.EVENT_BINGO);
		Assert.Equal("event01_num0", Find(mGame.mRoot.gameObject, "Mole1").GetComponent<UISprite>().spriteName);
		PlayerEventData data;
		mGame.mPlayer.Data.GetMapData(Def.SERIES.SM_EV, 5, out data);
		// the clears the stages' results record
		for (int main = 1; main <= 3; main++)
		{
			data.CourseData[0].StageClearData.Add(new PlayerEventClearData { StageNo = Def.GetStageNo(main, 0), GotStars = 1, EventID = 5 });
		}
		state = OpenEvent<GameStateEventBingo>(5, GameStateManager.GAME_STATE.EVENT_BINGO);
		Assert.Equal("event01_num1", Find(mGame.mRoot.gameObject, "Mole1").GetComponent<UISprite>().spriteName);

		GameObject button = Find(mGame.mRoot.gameObject, "ReLottery");
		UICamera.Tap(button);
		EngineHost.RunFrames(60);
		ReLotteryDialog dialog = UnityEngine.Object.FindObjectOfType<ReLotteryDialog>();
		Assert.Equal(string.Format(Localization.Get("BINGO_ReLot_Desc03_A"), 0), FindAny(dialog.gameObject, "Nanko").GetComponent<UILabel>().text);
		Assert.False(button.GetComponent<BoxCollider>().enabled);
		UICamera.Tap(FindAny(dialog.gameObject, "ButtonNG"));
		RunUntil(() => button.GetComponent<BoxCollider>().enabled);
		Assert.Null(UnityEngine.Object.FindObjectOfType<ReLotteryDialog>());
	}
}
