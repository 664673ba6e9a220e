/*
 * Tests event course maps through a full start. StartEventState starts a GameServer, builds the
 * start scene in a new folder, waits for GameMain.IsLoaded, sets the current event ID and lets a
 * callback write saved event progress. EnterEventState then asks the state manager for the event
 * state and waits until a new map state of the wanted type has finished loading. Tests read the
 * built SMMapPage (stage buttons, lines, road blocks, accessories, the avatar) or tap its objects
 * and follow the dialogs that open. They check the player's stage and line status, gems and
 * boosters. Progress has to be written before the state is entered, because the page is built from
 * it on load.
 */
using System;
using UnityEngine;
using Xunit;
using static TestScene;

// イベントのコースのマップ: 出荷したルート(Data/MapRoute_EV<番号>_0.bin、ステージ 1～4、ステージ 2～4 へのライン、
// ステージ 3 の前のロードブロック、ステージ 2 のアクセサリ)からページを作り、タップに答える
public partial class EventMapTests
{
	// 始まりの場面(UI ルート、カメラ、GameMain と GameStateManager)でロゴの読み込み(保存データとサーバー)を終えてから
	// イベントの画面へ。a_prepare は読む前にプレイヤーを整える
	private T StartEventState<T>(int a_eventID, GameStateManager.GAME_STATE a_state, Action<GameMain> a_prepare, int a_gem = 0) where T : GameStateSMMapBase
	{
		// a_gem sets the user's starting free gems; the default of 0 leaves a gem unlock without
		// gems.
		mServer = StartServer(new GameServer { StartFreeGem = a_gem });
		mManager = CreateStart(NewFolder("eventmap"));
		GameMain game = GameMain.Instance;
		// Event ID and a_prepare changes are made only after loading has finished, and the event
		// state entered next reads them.
		RunUntil(() => GameMain.IsLoaded);
		game.mPlayer.Data.CurrentEventID = a_eventID;
		a_prepare(game);
		return EnterEventState<T>(a_state);
	}

	private GameStateManager mManager;

	private T EnterEventState<T>(GameStateManager.GAME_STATE a_state) where T : GameStateSMMapBase
	{
		// The old state is kept so the wait needs a new state object. Re-entering the same state
		// type, as the tests do after an unlock, would otherwise pass at once, because the old
		// state is already of type T and loaded.
		GameState old = mManager.mGameState;
		mManager.SetNextGameState(a_state);
		// Up to 600 frames are allowed for the map to load.
		RunUntil(() => mManager.mGameState != old && mManager.mGameState is T && mManager.mGameState.isLoadFinished(), 600);
		return (T)mManager.mGameState;
	}

	// ステージ 1 から a_cleared までを星 2 つでクリアし、アバターはその次に立っている記録
	internal static Action<GameMain> ClearedStages(int a_eventID, Def.EVENT_TYPE a_type, int a_cleared = 1)
	{
		// Stage numbers are multiples of 100. For example, a_cleared = 2 adds clear records for
		// 100 and 200 with 2 stars each and puts the avatar at node "Stage3".
		return (GameMain a_game) =>
		{
			PlayerEventData data = new PlayerEventData();
			data.NewCreate(a_eventID, 1, a_type);
			for (int i = 1; i <= a_cleared; i++)
			{
				data.CourseData[0].StageClearData.Add(new PlayerEventClearData { StageNo = i * 100, GotStars = 2, EventID = a_eventID });
			}
			data.CourseData[0].AvatarNodeName = "Stage" + (a_cleared + 1);
			// The progress is stored under the event ID on the player's data, ready for the event
			// state to read when it is entered.
			a_game.mPlayer.Data.SetMapData(a_eventID, data);
		};
	}

	// ラリーのステージ 2 までクリアし、サーバーにつないだ(ロードブロックのダイアログが通信する)
	private static void RallyToTheRoadBlock(GameMain a_game)
	{
		ClearedStages(1, Def.EVENT_TYPE.SM_RALLY, 2)(a_game);
		a_game.InitNetwork();
	}

	// ロードブロックを押して、ダイアログがジェムの数を読み終えるまで待つ
	internal static RoadBlockDialog TapRoadBlock(MapRoadBlock a_block)
	{
		UICamera.Tap(a_block.gameObject);
		RoadBlockDialog dialog = null;
		// The assignment inside the condition keeps the dialog found on the last check, so the
		// caller gets it without searching again.
		RunUntil(() => (dialog = GameMain.Instance.mAnchor.GetComponentInChildren<RoadBlockDialog>()) != null && Answers(dialog, RoadBlockDialog.STATE.MAIN));
		return dialog;
	}

	// ラリーとスター: ルートのステージごとのボタン(クリアは星の数とクリアの絵)、ラインと、記録した場所に立つアバター
	[Theory]
	[InlineData(1, Def.EVENT_TYPE.SM_RALLY, GameStateManager.GAME_STATE.EVENT_RALLY)]
	[InlineData(3, Def.EVENT_TYPE.SM_STAR, GameStateManager.GAME_STATE.EVENT_STAR)]
	public void EventPage_BuildsCourseMapWithStarsLinesAndAvatar(int a_eventID, Def.EVENT_TYPE a_type, GameStateManager.GAME_STATE a_state)
	{
		SMMapPage page = StartEventState<GameStateSMMapBase>(a_eventID, a_state, ClearedStages(a_eventID, a_type)).MapPage;
		Assert.IsType(a_type == Def.EVENT_TYPE.SM_RALLY ? typeof(SMEventRallyPage) : typeof(SMEventStarPage), page);
		// The prefix of the animation keys is built from the event ID, for example
		// MAP_EV3_STAGEBUTTON for the star event.
		string key = "MAP_EV" + a_eventID + "_STAGEBUTTON";
		MapStageButton cleared = page.GetStageButton(100);
		Assert.Equal(2, cleared.StarNum);
		Assert.Equal(key + "_CLEAR", cleared.CurrentAnimeKey);
		// Only stage 100 is cleared, so stage 400 shows the lock key.
		Assert.Equal(key + "_LOCK", page.GetStageButton(400).CurrentAnimeKey);
		Assert.NotNull(page.GetLine(200));
		Assert.NotNull(page.GetLine(400));
		Vector3 stage2 = page.GetStageButton(200).transform.localPosition;
		// Only x and y are compared; the avatar's depth is not checked.
		Assert.Equal(new Vector2(stage2.x, stage2.y), new Vector2(page.Avater.Position.x, page.Avater.Position.y));
	}

	// ラリー・ラリー2・スター: ステージのタップでそのステージの始めのダイアログ、アクセサリのタップで
	// 受け取りのダイアログが出て受け取る(ウェーブボム 1 つ)
	[Theory]
	[InlineData(1, Def.EVENT_TYPE.SM_RALLY, GameStateManager.GAME_STATE.EVENT_RALLY)]
	[InlineData(2, Def.EVENT_TYPE.SM_RALLY2, GameStateManager.GAME_STATE.EVENT_RALLY2)]
	[InlineData(3, Def.EVENT_TYPE.SM_STAR, GameStateManager.GAME_STATE.EVENT_STAR)]
	public void EventMap_StageTapOpensStageStartAndAccessoryTapGrantsIt(int a_eventID, Def.EVENT_TYPE a_type, GameStateManager.GAME_STATE a_state)
	{
		GameStateSMMapBase state = StartEventState<GameStateSMMapBase>(a_eventID, a_state, ClearedStages(a_eventID, a_type));
		GameMain game = GameMain.Instance;
		UICamera.Tap(state.MapPage.GetStageButton(100).gameObject);
		StageStartDialog start = null;
		RunUntil(() => (start = game.mAnchor.GetComponentInChildren<StageStartDialog>()) != null);
		Assert.Equal(100, game.mCurrentStage.StageNumber);
		Assert.Equal(a_eventID, game.mCurrentStage.EventID);

		int bombs = game.mPlayer.GetBoosterNum(Def.BOOSTER_KIND.WAVE_BOMB);
		// The accessory object is named from the event ID, for example Accessory203 for event 2.
		MapAccessory accessory = Find(state.MapPageRoot, "Accessory" + (a_eventID * 100 + 3)).GetComponent<MapAccessory>();
		UICamera.Tap(accessory.gameObject);
		// No frames run between the tap and the asserts, so the dialog, the unlock and the extra
		// wave bomb all come from the tap itself.
		Assert.NotNull(game.mAnchor.GetComponentInChildren<GetAccessoryDialog>());
		Assert.True(game.mPlayer.IsAccessoryUnlock(a_eventID * 100 + 3));
		Assert.Equal(bombs + 1, game.mPlayer.GetBoosterNum(Def.BOOSTER_KIND.WAVE_BOMB));
		Assert.True(accessory.IsUnlocked);
	}

	// ラリーのロードブロック(ステージ 3 の前、鍵 6 本かジェム 10 個): 鍵もジェムも無いと RoadBlockDialog が断り、
	// やめると閉じたまま
	[Fact]
	public void RallyRoadBlock_WithoutKeysOrGemsIsRefusedAndStaysShut()
	{
		GameStateEventRally state = StartEventState<GameStateEventRally>(1, GameStateManager.GAME_STATE.EVENT_RALLY, RallyToTheRoadBlock);
		GameObject anchor = GameMain.Instance.mAnchor.gameObject;
		MapRoadBlock block = Find(state.MapPageRoot, "RB5").GetComponent<MapRoadBlock>();
		RoadBlockDialog dialog = TapRoadBlock(block);
		// RB5 is the block that guards stage 3.
		Assert.Equal(3, dialog.CurrentRoadBlockSetting.mStageNo);

		Tap(dialog.gameObject, "KeyUnlock");
		RoadBlockNoKeyDialog noKey = null;
		RunUntil(() => (noKey = anchor.GetComponentInChildren<RoadBlockNoKeyDialog>()) != null && !noKey.GetBusy());
		Tap(noKey.gameObject, "closebutton");
		// Unity's == reports a destroyed object as null, so the captured variable turns null once
		// the dialog has closed.
		RunUntil(() => noKey == null);
		EngineHost.RunFrames(5);
		Tap(dialog.gameObject, "SDUnlock");
		ConfirmDialog noGem = null;
		// Several ConfirmDialogs can sit under the anchor, so the one whose Title label shows
		// NoMoreSD_Title is picked, and only once it is no longer busy.
		RunUntil(() => (noGem = Array.Find(anchor.GetComponentsInChildren<ConfirmDialog>(), (ConfirmDialog d) => Find(d.gameObject, "Title") != null && Text(d.gameObject, "Title") == Localization.Get("NoMoreSD_Title"))) != null && !noGem.GetBusy());
		Tap(noGem.gameObject, "ButtonNegative");
		RunUntil(() => noGem == null);
		EngineHost.RunFrames(5);

		Tap(dialog.gameObject, "ButtonCancel");
		RunUntil(() => dialog == null);
		Assert.False(block.IsUnlocked);
		// After cancel, stage 300 is still locked in the player's record as well as on the map.
		Assert.Equal(Player.STAGE_STATUS.LOCK, GameMain.Instance.mPlayer.GetStageStatus(Def.SERIES.SM_EV, 1, 0, 300));
	}

	// ジェムで開ける: ロードブロックは開いた絵、イベントのロードブロックは開く演出、ステージ 3 とそこへのラインが開く。
	// 入り直すと開いたラインは開いた絵で、ロードブロックは開いたまま
	[Fact]
	public void RallyRoadBlock_WithGemsOpensTheBlockTheNextStageAndItsLine()
	{
		// Starts with 30 gems; unlocking the block costs 10, which leaves the 20 checked below.
		GameStateEventRally state = StartEventState<GameStateEventRally>(1, GameStateManager.GAME_STATE.EVENT_RALLY, RallyToTheRoadBlock, 30);
		GameMain game = GameMain.Instance;
		MapRoadBlock block = Find(state.MapPageRoot, "RB5").GetComponent<MapRoadBlock>();
		Assert.False(block.IsUnlocked);
		RoadBlockDialog dialog = TapRoadBlock(block);
		Tap(dialog.gameObject, "SDUnlock");
		GemUseConfirmDialog confirm = null;
		RunUntil(() => (confirm = game.mAnchor.GetComponentInChildren<GemUseConfirmDialog>()) != null && !confirm.GetBusy());
		Tap(confirm.gameObject, "ButtonPositive");
		// Both the map's block and the event road block in front of stage 300 must finish opening
		// before the checks.
		RunUntil(() => block.IsUnlocked && state.Page.GetEventRoadBlock(300).IsUnlocked);
		Assert.Equal(20, game.mPlayer.Dollar);
		Assert.Equal("MAP_EV1_ROADBLOCK_UNLOCKED", block.CurrentAnimeKey);
		Assert.Equal(Player.STAGE_STATUS.UNLOCK, state.Page.GetStageButton(300).Mode);
		Assert.Equal(Player.STAGE_STATUS.UNLOCK, game.mPlayer.GetStageStatus(Def.SERIES.SM_EV, 1, 0, 300));
		Assert.Equal(Player.STAGE_STATUS.UNLOCK, game.mPlayer.GetLineStatus(1, 0, 300));

		// Entering again builds a new page, so the keys below come from saved status and not from
		// the opening animation.
		state = EnterEventState<GameStateEventRally>(GameStateManager.GAME_STATE.EVENT_RALLY);
		Assert.Equal("MAP_EV1_LINE_UNLOCK_IDLE", state.Page.GetLine(300).CurrentAnimeKey);
		Assert.Equal("MAP_EV1_LINE_LOCK_IDLE", state.Page.GetLine(400).CurrentAnimeKey);
		Assert.True(Find(state.MapPageRoot, "RB5").GetComponent<MapRoadBlock>().IsUnlocked);
		// After the block has opened, the new page has no event road block for stage 300.
		Assert.Null(state.Page.GetEventRoadBlock(300));
	}

	// スターのロードブロックをジェムで開ける: ステージ 3 とそこへのラインが開いて保存され、入り直してもラインは開いた絵
	[Fact]
	public void StarRoadBlock_WithGemsOpensTheNextStageAndItsLine()
	{
		GameStateEventStar state = StartEventState<GameStateEventStar>(3, GameStateManager.GAME_STATE.EVENT_STAR, (GameMain a_game) =>
		{
			ClearedStages(3, Def.EVENT_TYPE.SM_STAR, 2)(a_game);
			a_game.InitNetwork();
		}, 30);
		GameMain game = GameMain.Instance;
		MapRoadBlock block = Find(state.MapPageRoot, "RB5").GetComponent<MapRoadBlock>();
		RoadBlockDialog dialog = TapRoadBlock(block);
		Tap(dialog.gameObject, "SDUnlock");
		GemUseConfirmDialog confirm = null;
		RunUntil(() => (confirm = game.mAnchor.GetComponentInChildren<GemUseConfirmDialog>()) != null && !confirm.GetBusy());
		Tap(confirm.gameObject, "ButtonPositive");
		RunUntil(() => block.IsUnlocked);
		Assert.Equal(Player.STAGE_STATUS.UNLOCK, game.mPlayer.GetStageStatus(Def.SERIES.SM_EV, 3, 0, 300));
		Assert.Equal(Player.STAGE_STATUS.UNLOCK, game.mPlayer.GetLineStatus(3, 0, 300));

		state = EnterEventState<GameStateEventStar>(GameStateManager.GAME_STATE.EVENT_STAR);
		Assert.Equal("MAP_EV3_LINE_UNLOCK_IDLE", state.Page.GetLine(300).CurrentAnimeKey);
		Assert.Equal("MAP_EV3_LINE_LOCK_IDLE", state.Page.GetLine(400).CurrentAnimeKey);
	}

	// クリアしたステージから次のステージとラインを開く。ロードブロックの先はそのアクセサリを持つまで開かない
	[Fact]
	public void RallyPage_ClearedStageOpensNextStagesAndLines()
	{
		GameStateEventRally state = StartEventState<GameStateEventRally>(1, GameStateManager.GAME_STATE.EVENT_RALLY, ClearedStages(1, Def.EVENT_TYPE.SM_RALLY));
		SMEventRallyPage page = state.Page;
		Player player = GameMain.Instance.mPlayer;
		page.UnlockNewStage(200, 100, 100);
		Assert.Equal(Player.STAGE_STATUS.UNLOCK, player.GetStageStatus(Def.SERIES.SM_EV, 1, 0, 200));
		Assert.Equal(new int[] { 200 }, player.LineUnlockList);
		page.OpenNextLine(100);
		Assert.Equal(new int[] { 300 }, player.LineOpenList);

		PlayerMapData map = page.OnGetMapData();
		map.StageClearData.Add(new PlayerEventClearData { StageNo = 200, GotStars = 1, EventID = 1 });
		// The unlock list is cleared so that the status of stage 300 comes only from the calls
		// that follow.
		player.StageUnlockList.Clear();
		page.UnlockNewStage(300, 200, 200);
		// Stage 300 lies beyond the road block, so clearing stage 200 alone leaves it locked and
		// adds no line.
		Assert.Equal(Player.STAGE_STATUS.LOCK, player.GetStageStatus(Def.SERIES.SM_EV, 1, 0, 300));
		Assert.Empty(player.LineUnlockList);

		// Owning accessory 101 is what lets the same call then open stage 300 and its line.
		player.UnlockAccessory(101);
		page.UnlockNewStage(300, 200, 200);
		Assert.Equal(Player.STAGE_STATUS.UNLOCK, player.GetStageStatus(Def.SERIES.SM_EV, 1, 0, 300));
		Assert.Equal(new int[] { 300 }, player.LineUnlockList);
	}

	// ラリーのコックピットの戻る: イベントを出て(イベントの印を消し、シリーズはマップのもの)マップの画面はイベントを作らない。
	// 後でラリーに入ると、また描く
	[Fact]
	public void EventCockpit_ExitLeavesTheEventAndALaterEntryDrawsItAgain()
	{
		StartEventState<GameStateEventRally>(1, GameStateManager.GAME_STATE.EVENT_RALLY, ClearedStages(1, Def.EVENT_TYPE.SM_RALLY));
		GameMain game = GameMain.Instance;
		RunUntil(() => Find(game.mRoot.gameObject, "Back") != null);
		Tap(game.mRoot.gameObject, "Back");
		// Waits for the plain map state to finish loading after Back.
		RunUntil(() => mManager.mGameState is GameStateSMMap && mManager.mGameState.isLoadFinished());
		Assert.False(game.mEventMode);
		Assert.Equal(Def.SERIES.SM_FIRST, game.mPlayer.Data.CurrentSeries);
		// The map state has no page, because the event was left.
		Assert.Null(((GameStateSMMap)mManager.mGameState).MapPage);

		GameStateEventRally state = EnterEventState<GameStateEventRally>(GameStateManager.GAME_STATE.EVENT_RALLY);
		Assert.True(game.mEventMode);
		Assert.Equal(Def.SERIES.SM_EV, game.mPlayer.Data.CurrentSeries);
		// The event's saved clear survives the exit, so stage 100 is drawn as cleared again.
		Assert.Equal("MAP_EV1_STAGEBUTTON_CLEAR", state.Page.GetStageButton(100).CurrentAnimeKey);
	}

	// 星で開くイベントのロードブロック: 鍵のアクセサリが無いうちは閉じたまま置き、あれば開いた記録を付けて
	// 画面が開く演出をする
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void RallyPart_EventRoadBlockStaysShutUntilItsAccessoryIsOwned(bool a_owned)
	{
		GameStateEventRally state = StartEventState<GameStateEventRally>(1, GameStateManager.GAME_STATE.EVENT_RALLY, (GameMain a_game) =>
		{
			ClearedStages(1, Def.EVENT_TYPE.SM_RALLY)(a_game);
			if (a_owned)
			{
				a_game.mPlayer.UnlockAccessory(101);
			}
		});
		EventRoadBlock block = state.Page.GetEventRoadBlock(300);
		// Waiting until UnlockedRBList is empty, and then two more frames, lets any pending road
		// block opening finish before the check in both cases.
		RunUntil(() => GameMain.Instance.mPlayer.UnlockedRBList.Count == 0);
		EngineHost.RunFrames(2);
		Assert.Equal(a_owned, block.IsUnlocked);
		// The page's map data records the road block as opened only when the accessory is owned.
		Assert.Equal(a_owned, state.Page.OnGetMapData().IsUnlockedRoadBlock(1));
	}

	// コックピット: 贈り物はイベントの報酬の一覧、遊び方はイベントの遊び方、戻るはマップの画面へ
	[Fact]
	public void EventCockpit_ButtonsShowTheRewardsTheHowToAndExitToTheMap()
	{
		StartEventState<GameStateEventRally>(1, GameStateManager.GAME_STATE.EVENT_RALLY, ClearedStages(1, Def.EVENT_TYPE.SM_RALLY));
		GameMain game = GameMain.Instance;
		GameObject root = game.mRoot.gameObject;
		// The wait for the Howto button ensures the cockpit buttons exist before Mail is tapped.
		RunUntil(() => Find(root, "Howto") != null);

		Tap(root, "Mail");
		EventRewardDialog rewards = null;
		RunUntil(() => (rewards = game.mAnchor.GetComponentInChildren<EventRewardDialog>()) != null && Find(rewards.gameObject, "RDesc") != null);
		// The dialogs are closed by calling their cancel handlers directly rather than by tapping
		// a button.
		rewards.OnCancelPushed(null);
		RunUntil(() => rewards == null);

		Tap(root, "Howto");
		EventImageDialog howTo = null;
		RunUntil(() => (howTo = game.mAnchor.GetComponentInChildren<EventImageDialog>()) != null && !howTo.GetBusy());
		// The how-to text is taken from the first label longer than 20 characters in the dialog.
		Assert.Equal(Localization.Get("EventHowTo_Desc"), Array.Find(howTo.GetComponentsInChildren<UILabel>(), (UILabel l) => l.text.Length > 20).text);
		howTo.OnCancelPushed(null);
		RunUntil(() => howTo == null);

		Tap(root, "Back");
		RunUntil(() => mManager.mGameState is GameStateSMMap);
	}
}
