/*
 * Tests event-map code in the shared "Engine" collection. PlayerEventData built by MakeEvent is
 * checked for clear and complete reporting and for a binary round trip, and shipped event pages
 * are read back. Dialogs are driven by tapping named objects, then RunUntil or RunFrames until a
 * condition holds. Road block tests go through StartRoadBlockGame, which starts a GameServer and
 * keeps it in mServer so Dispose can stop it after the test. Puzzle gimmick tests share
 * MakeBoard's 5x5 board, with Diana's path on the bottom row.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;
using static TestScene;

[Collection("Engine")]
public partial class EventMapTests : IDisposable
{
	/// <summary>
	/// Set only by StartRoadBlockGame; tests that never call it leave it null, which Dispose checks
	/// before stopping.
	/// </summary>
	private GameServer mServer;

	/// <summary>
	/// xUnit calls this after each test; the environment variable is cleared first, so it is reset
	/// even when no server was started.
	/// </summary>
	public void Dispose()
	{
		Environment.SetEnvironmentVariable(Network.SERVER_URL_ENV, null);
		if (mServer != null)
		{
			mServer.Stop();
		}
	}

	/// <summary>
	/// Event 7 of type SM_RALLY with two courses; course 0 gets clear records for stages 100 and
	/// 200 with the given star counts, and nothing else is cleared.
	/// </summary>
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
		// Both stages have a clear record but stage 200 has only 2 stars, so the list counts as
		// all cleared but not all three-starred.
		MakeEvent(3, 2).CheckEventStageClearReward(Def.EVENT_TYPE.SM_RALLY, 0, stages, out clear, out complete);
		Assert.True(clear);
		Assert.False(complete);

		PlayerEventData data = MakeEvent(3, 3);
		// With both stages at 3 stars and course 0 marked cleared, the clear flag is no longer
		// reported, only the complete one.
		data.UpdateCourseClear(0, true);
		data.CheckEventStageClearReward(Def.EVENT_TYPE.SM_RALLY, 0, stages, out clear, out complete);
		Assert.False(clear);
		Assert.True(complete);

		// Stage 300 has no clear record, so neither flag is reported even though 100 and 200 have
		// 3 stars.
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
		// Each field set here is read back after the round trip: stage 300 is unlocked without a
		// clear record, road block 1 is unlocked and course 1 is marked complete.
		map.AvatarNodeName = "Stage2";
		map.AvatarStagePosition = 200;
		map.AvatarPosition = 512.5f;
		map.StageStatus[300] = Player.STAGE_STATUS.UNLOCK;
		map.UpdateUnlockedRoadBlock(1);
		data.UpdateCourseComplete(1, true);
		data.ShowDemo(4);

		// A GUID in the name keeps repeated or parallel runs from sharing a file.
		string path = Path.Combine(Path.GetTempPath(), "eventdata_" + System.Guid.NewGuid().ToString("N") + ".bin");
		using (JALTAROBinaryWriter writer = new JALTAROFileBinaryWriter(path))
		{
			data.SerializeToBinary(writer);
		}
		PlayerEventData back = new PlayerEventData();
		// Read with version 1290; the file is deleted only after ReadAllBytes has taken it all
		// into memory.
		back.DeserializeFromBinary(new JALTAROMemoryBinaryReader(File.ReadAllBytes(path)), 1290);
		File.Delete(path);

		PlayerMapData backMap = back.CourseData[0];
		Assert.Equal(7, back.EventID);
		Assert.Equal("Stage2", backMap.AvatarNodeName);
		Assert.Equal(200, backMap.AvatarStagePosition);
		Assert.Equal(512.5f, backMap.AvatarPosition);
		Assert.Equal(Player.STAGE_STATUS.UNLOCK, backMap.StageStatus[300]);
		Assert.True(backMap.IsUnlockedRoadBlock(1));
		// Stage 200 keeps its single star, and stage 100's record comes back as the event-specific
		// PlayerEventClearData type.
		Assert.Equal(1, backMap.GetClearData(200).GotStars);
		Assert.IsType<PlayerEventClearData>(backMap.GetClearData(100));
		Assert.True(back.CourseCompleteFlag[1]);
		Assert.True(back.HasShownDemo(4));
	}

	[Fact]
	public void ShippedEventData_DeserializesRallyRally2AndStar()
	{
		GameMain game = CreateGame("eventmap");
		Def.EVENT_TYPE[] types = { Def.EVENT_TYPE.SM_RALLY, Def.EVENT_TYPE.SM_RALLY2, Def.EVENT_TYPE.SM_STAR };
		// Shipped pages 1 to 3 must be rally, rally 2 and star in that order. Each needs stages
		// 100 to 400 on course 0, 12 total stars and three rewards. Each also needs a road block
		// at stage 3 whose accessory ID is the event ID times 100 plus 1, so 201 for event 2.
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
		// An event ID without shipped data gives null rather than throwing.
		Assert.Null(game.LoadEventPageData(99));
	}

	/// <summary>
	/// Keyed by UUID, so adding the same UUID again replaces the earlier friend.
	/// </summary>
	private static MyFriend AddFriend(GameMain a_game, int a_uuid)
	{
		MyFriend friend = new MyFriend();
		friend.Data.UUID = a_uuid;
		friend.Data.Name = "friend" + a_uuid;
		a_game.mPlayer.Friends[a_uuid] = friend;
		return friend;
	}

	// 本編のロードブロック(ステージ 31 の前、ジェム 10 / チケット 1 / 鍵 3 / 友達 2)のダイアログを開き、通信を終えるまで待つ
	private RoadBlockDialog OpenRoadBlock(GameMain a_game, List<RoadBlockDialog.SELECT_ITEM> a_closed)
	{
		SMRoadBlockSetting setting = new SMRoadBlockSetting { RoadBlockID = 1, RoadBlockLevel = Def.GetStageNo(31, 0), UnlockSD = 10, UnlockTicket = 1, UnlockStars = 3, UnlockFriends = 2 };
		RoadBlockDialog dialog = Open<RoadBlockDialog>();
		dialog.Init(setting);
		dialog.SetClosedCallback((RoadBlockDialog.SELECT_ITEM i) => a_closed.Add(i));
		// Returns only once the dialog answers in MAIN, so callers can read its labels and tap its
		// buttons.
		RunUntil(() => Answers(dialog, RoadBlockDialog.STATE.MAIN));
		return dialog;
	}

	private GameMain StartRoadBlockGame(int a_gem)
	{
		GameMain game = Boot("eventmap");
		game.mPlayer = new Player();
		// Stage 40 as the playable maximum lets the road block before stage 31 be reached; the
		// level-31 tutorial is marked complete before the dialog opens.
		game.mPlayer.SetPlayableMaxLevel(Def.SERIES.SM_FIRST, Def.GetStageNo(40, 0));
		game.mTutorialManager.TutorialComplete(Def.TUTORIAL_INDEX.MAP_LEVEL31_2);
		// ゲームサーバーの代わりを立ててつなぐ(ジェム a_gem 個の新しいユーザー)
		mServer = StartServer(new GameServer { StartFreeGem = a_gem });
		// The auth key is recreated for the new server user before InitNetwork.
		UserDataInfo.Instance.ReCreateAuthKey(false);
		game.InitNetwork();
		return game;
	}

	// 足りている解除の方法: 鍵・友達の助け・チケット・ジェム(サーバーで買う)のどれでも、その方法を返して閉じる
	[Theory]
	[InlineData("KeyUnlock", RoadBlockDialog.SELECT_ITEM.UNLOCK_KEY)]
	[InlineData("FriendUnlock", RoadBlockDialog.SELECT_ITEM.UNLOCK_FRIEND)]
	[InlineData("LoadBlockTicketUnlock", RoadBlockDialog.SELECT_ITEM.UNLOCK_TICKET)]
	[InlineData("SDUnlock", RoadBlockDialog.SELECT_ITEM.UNLOCK_SD)]
	public void RoadBlockDialog_UnlocksWithWhatThePlayerCanAfford(string a_button, RoadBlockDialog.SELECT_ITEM a_expected)
	{
		// 30 gems against the road block's price of 10 (UnlockSD), so the gem path can pay.
		GameMain game = StartRoadBlockGame(30);
		// Three keys meet UnlockStars 3 in every case, shown as "3/3"; a ticket is given only in
		// the ticket case.
		game.mPlayer.SetItemCount(Def.ITEM_CATEGORY.CONSUME, (int)Def.CONSUME_ID.ROADBLOCK_KEY, 3);
		game.mPlayer.SetItemCount(Def.ITEM_CATEGORY.CONSUME, (int)Def.CONSUME_ID.ROADBLOCK_TICKET, a_expected == RoadBlockDialog.SELECT_ITEM.UNLOCK_TICKET ? 1 : 0);
		// Two SUPPORT gifts of road block help for stage 31, each from a registered friend, meet
		// UnlockFriends 2, shown as "2/2".
		for (int i = 1; i <= 2; i++)
		{
			AddFriend(game, 1000 + i);
			GiftItemData help = new GiftItemData { FromID = 1000 + i, ItemCategory = (int)Def.ITEM_CATEGORY.ROADBLOCK_RES, ItemKind = (int)Def.SERIES.SM_FIRST, ItemID = Def.GetStageNo(31, 0), Quantity = 1, GiftSource = GiftMailType.SUPPORT };
			game.mPlayer.Gifts["help" + i] = new GiftItem { Data = help };
		}
		game.mSegmentProfile.RoadBlockItem = 7;
		List<RoadBlockDialog.SELECT_ITEM> closed = new List<RoadBlockDialog.SELECT_ITEM>();
		RoadBlockDialog dialog = OpenRoadBlock(game, closed);
		Assert.Equal("3/3", Find(dialog.gameObject, "KeyNum").GetComponent<UILabel>().text);
		Assert.Equal("2/2", Find(dialog.gameObject, "FriendNum").GetComponent<UILabel>().text);

		UICamera.Tap(Find(dialog.gameObject, a_button));
		// The gem path asks first; its positive button is tapped only once the confirm dialog
		// stops being busy.
		if (a_expected == RoadBlockDialog.SELECT_ITEM.UNLOCK_SD)
		{
			GameObject confirm = null;
			RunUntil(() => (confirm = Find(game.mAnchor.gameObject, "GemUseConfirmDialog")) != null && !confirm.GetComponent<GemUseConfirmDialog>().GetBusy());
			UICamera.Tap(Find(confirm, "ButtonPositive"));
		}
		EngineHost.RunFrames(5);
		RunUntil(() => closed.Count == 1);
		Assert.Equal(a_expected, closed[0]);
		// No ticket remains in any case: either none was given, or the ticket case used its one.
		Assert.Equal(0, game.mPlayer.RoadBlockTicket);
		// Only the gem case spends gems (30 - 10 = 20), and only it counts one bought unlock.
		Assert.Equal(a_expected == RoadBlockDialog.SELECT_ITEM.UNLOCK_SD ? 20 : 30, game.mPlayer.Dollar);
		Assert.Equal(a_expected == RoadBlockDialog.SELECT_ITEM.UNLOCK_SD ? 1 : 0, game.mOptions.BuyUnlockRBCount);
	}

	// 足りない時: 鍵が無ければ鍵が無いダイアログ、ジェムが無ければ買うかの確認、友達が足りなければ足りない知らせ、
	// 友達がいれば助けを頼むダイアログ(頼むと相手に送り、頼んだ時刻を記録する)
	[Fact]
	public void RoadBlockDialog_ShowsTheShortage()
	{
		// A player with 0 gems and no keys, tickets or friends, so each unlock button shows its
		// own shortage.
		GameMain game = StartRoadBlockGame(0);
		List<RoadBlockDialog.SELECT_ITEM> closed = new List<RoadBlockDialog.SELECT_ITEM>();
		RoadBlockDialog dialog = OpenRoadBlock(game, closed);
		GameObject anchor = game.mAnchor.gameObject;

		UICamera.Tap(Find(dialog.gameObject, "KeyUnlock"));
		GameObject noKey = null;
		// The no-key dialog sits on an object named ConfirmDialog, so the search also checks for
		// its RoadBlockNoKeyDialog component.
		RunUntil(() => (noKey = Find(anchor, "ConfirmDialog")) != null && noKey.GetComponent<RoadBlockNoKeyDialog>() != null && !noKey.GetComponent<RoadBlockNoKeyDialog>().GetBusy());
		UICamera.Tap(Find(noKey, "closebutton"));
		// A destroyed Unity object compares equal to null, so this waits until the dialog is gone;
		// the five frames after it let the road block dialog take taps again.
		RunUntil(() => noKey == null);
		EngineHost.RunFrames(5);

		UICamera.Tap(Find(dialog.gameObject, "SDUnlock"));
		ConfirmDialog noGem = null;
		RunUntil(() => (noGem = anchor.GetComponentInChildren<ConfirmDialog>()) != null && !noGem.GetBusy());
		Assert.Equal(Localization.Get("NoMoreSD_Title"), Find(noGem.gameObject, "Title").GetComponent<UILabel>().text);
		UICamera.Tap(Find(noGem.gameObject, "ButtonNegative"));
		RunUntil(() => noGem == null);
		EngineHost.RunFrames(5);

		UICamera.Tap(Find(dialog.gameObject, "FriendUnlock"));
		ConfirmDialog noFriend = null;
		// The friend shortage notice is looked for under the road block dialog, not under the
		// anchor like the gem notice.
		RunUntil(() => (noFriend = dialog.GetComponentInChildren<ConfirmDialog>()) != null && !noFriend.GetBusy());
		Assert.Equal(Localization.Get("RB_FriendShortageError_Title"), Find(noFriend.gameObject, "Title").GetComponent<UILabel>().text);
		UICamera.Tap(Find(noFriend.gameObject, "ButtonPositive"));
		RunUntil(() => noFriend == null);
		EngineHost.RunFrames(5);

		AddFriend(game, 1001);
		AddFriend(game, 1002);
		// Both friends are local, but the server's friend list for this user holds only 1001.
		mServer.Users[game.mPlayer.UUID].Friends.Add(1001);
		UICamera.Tap(Find(dialog.gameObject, "FriendUnlock"));
		RoadBlockHelpDialog help = null;
		RunUntil(() => (help = anchor.GetComponentInChildren<RoadBlockHelpDialog>()) != null && Find(help.gameObject, "RemoveButton") != null);
		// One remove button per local friend, two in all.
		Assert.Equal(2, Array.FindAll(help.GetComponentsInChildren<Transform>(), (Transform t) => t.name == "RemoveButton").Length);
		UICamera.Tap(Find(help.gameObject, "RemoveButton"));
		// Asking records the send under the friend's UUID, and the request time must be within a
		// minute of now.
		RunUntil(() => game.mPlayer.SendInfo.ContainsKey(1001));
		Assert.True((DateTime.Now - game.mPlayer.SendInfo[1001].LastRoadBlockRequestTime).TotalMinutes < 1);
		// None of these shortage paths closes the road block dialog.
		Assert.Empty(closed);
	}

	// イベントを終えた: パートナーが出て勝ちのモーションの後に OK が出て、OK で閉じる
	[Fact]
	public void EventCompDialog_ShowsThePartnerAndClosesWithOk()
	{
		GameMain game = Boot("eventmap");
		game.mPlayer = new Player();
		List<EventCompDialog.SELECT_ITEM> closed = new List<EventCompDialog.SELECT_ITEM>();
		EventCompDialog dialog = Open<EventCompDialog>();
		dialog.Init(0, "EVENTHUD", Def.EVENT_TYPE.SM_RALLY);
		dialog.SetClosedCallback((EventCompDialog.SELECT_ITEM i) => closed.Add(i));
		GameObject go = dialog.gameObject;
		// The OK button appears only after the partner's motion, so its presence is what the wait
		// looks for.
		RunUntil(() => Find(go, "ButtonOK") != null);
		Assert.NotNull(Find(go, "Partner").GetComponent<Partner>());
		Assert.Equal(Localization.Get("ORevComp_Desc"), Find(go, "Desc").GetComponent<UILabel>().text);

		UICamera.Tap(Find(go, "ButtonOK"));
		RunUntil(() => closed.Count == 1);
		Assert.Equal(EventCompDialog.SELECT_ITEM.OK, closed[0]);
	}

	// スターイベントの報酬: 出荷データの星の目標(3, 6, 12)ごとにジェムの数を並べ、届いた目標に「獲得」を付ける
	[Fact]
	public void EventRewardDialog_ListsStarGoalsAndMarksThoseReached()
	{
		GameMain game = Boot("eventmap");
		game.mPlayer = new Player();
		int closed = 0;
		EventRewardDialog dialog = Open<EventRewardDialog>();
		// Event page 3 is the star event, and 6 is the number of stars reached.
		dialog.Init(game.LoadEventPageData(3), 6);
		dialog.SetClosedCallback(() => closed++);
		GameObject go = dialog.gameObject;
		// Waits until all three reward rows have their RDesc label.
		RunUntil(() => go.GetComponentsInChildren<UILabel>().Length > 0 && Array.FindAll(go.GetComponentsInChildren<UILabel>(), (UILabel l) => l.name == "RDesc").Length == 3);

		List<string> rows = new List<string>();
		foreach (UILabel label in go.GetComponentsInChildren<UILabel>())
		{
			if (label.name == "RDesc")
			{
				Transform row = label.transform.parent;
				// Each row becomes "goal text|reward text|whether a kakutoku child exists".
				rows.Add(row.Find("star/leftDesc").GetComponent<UILabel>().text + "|" + label.text + "|" + (row.Find("kakutoku") != null));
			}
		}
		string star = Localization.Get("Xtext");
		string norma = " " + Localization.Get("DemoEvStarRemuneration_StarNorma");
		string gem = " " + Localization.Get("Gift_ItemNameSD");
		// With 6 stars, the goals of 3 and 6 are reached and the goal of 12 is not.
		Assert.Equal(new List<string> { star + "3" + norma + "|5" + gem + "|True", star + "6" + norma + "|10" + gem + "|True", star + "12" + norma + "|30" + gem + "|False" }, rows);

		// Cancel with no button closes the dialog, and the callback counts exactly one close.
		dialog.OnCancelPushed(null);
		RunUntil(() => closed == 1);
	}

	// 盤(5x5)とステージ: ダイアナの道は下の行の (0,0) から (3,0)、(3,0) が家。色のタイルを道と a_colors に置く
	private static PuzzleManager MakeBoard(GameMain a_game, IntVector2[] a_colors, IntVector2 a_obstacleArea)
	{
		SMStageDataImpl stage = new SMStageDataImpl();
		stage.GridData = new SMGridData(5, 5);
		for (int y = 0; y < 5; y++)
		{
			for (int x = 0; x < 5; x++)
			{
				SMTileInfo info = new SMTileInfo();
				// DianaWayKindNum runs 1 to 4 along x = 0 to 3 of row 0 and is 0 everywhere else.
				info.DianaWayKindNum = (byte)(y == 0 && x < 4 ? x + 1 : 0);
				// Only the cell at a_obstacleArea is marked; null marks none.
				info.MakeObstacleArea = a_obstacleArea != null && a_obstacleArea.x == x && a_obstacleArea.y == y;
				stage.GridData.SetTileInfo(x, y, info);
			}
		}
		// The stage is set on the game before the PuzzleManager is made; only cells listed in
		// a_colors get a COLOR0 tile.
		a_game.mCurrentStage = stage;
		PuzzleManager puzzle = new GameObject("PuzzleManager").AddComponent<PuzzleManager>();
		puzzle.mFieldWidth = 5;
		puzzle.mFieldHeight = 5;
		foreach (IntVector2 pos in a_colors)
		{
			puzzle.SetTile(new PuzzleTile { Kind = Def.TILE_KIND.COLOR0, TilePos = pos });
		}
		return puzzle;
	}

	// ダイアナ: 歩数をもらうと道を1マスずつ跳び、家の手前に着くとゴール。通れない属性のマスがあれば止まる
	[Fact]
	public void DianaGimmick_WalksItsStepsToTheHouseOrStopsAtABlock()
	{
		GameMain game = CreateGame("eventmap");
		// Diana starts at (0,0), with color tiles at (1,0) and (2,0) and the house attribute at
		// (3,0).
		PuzzleManager puzzle = MakeBoard(game, new IntVector2[] { new IntVector2(1, 0), new IntVector2(2, 0) }, null);
		PuzzleTile tile = new PuzzleTile { Kind = Def.TILE_KIND.DIANA, TilePos = new IntVector2(0, 0) };
		puzzle.SetTile(tile);
		puzzle.SetAttribute(new PuzzleTile { Kind = Def.TILE_KIND.DIANA_GOAL_L, TilePos = new IntVector2(3, 0) });
		DianaGimmick diana = new GameObject("Diana").AddComponent<DianaGimmick>();
		diana.Init(new IntVector2(0, 0), puzzle, tile);
		RunUntil(() => diana.GetStatus() == DianaGimmick.STATE.STAY);
		// Two steps reach (2,0), the square before the house; with no step count given, Move does
		// nothing.
		Assert.Equal(2, puzzle.mDianaStepRemain);
		Assert.False(diana.Move());

		// Five steps are more than the two needed, and the walk ends at the goal with none left
		// and Diana's tile at (2,0).
		diana.AddStepCount(5);
		Assert.True(diana.Move());
		Assert.True(diana.IsMoving());
		RunUntil(() => diana.GetStatus() == DianaGimmick.STATE.AFTER_GOAL);
		Assert.Equal(0, puzzle.mDianaStepRemain);
		Assert.Equal(new IntVector2(2, 0), tile.TilePos);

		puzzle = MakeBoard(game, new IntVector2[0], null);
		// A route attribute at (1,0) that cannot be passed blocks the first step, so Move fails
		// and Diana stops.
		puzzle.SetAttribute(new PuzzleTile { Kind = Def.TILE_KIND.DIANA_ROUTE, TilePos = new IntVector2(1, 0), Through = false });
		diana = new GameObject("Diana").AddComponent<DianaGimmick>();
		diana.Init(new IntVector2(0, 0), puzzle, tile);
		RunUntil(() => diana.GetStatus() == DianaGimmick.STATE.STAY);
		diana.AddStepCount(1);
		Assert.False(diana.Move());
		Assert.Equal(DianaGimmick.STATE.STOP, diana.GetStatus());
	}

	// 使い魔: 煙を広げ、煙のマスを消されると体力が減り(1 番に 1 回)、次の番に障害を作れる色のタイルへ移る。体力が尽きると true
	[Fact]
	public void FamiliarGimmick_IsHitMovesAndDies()
	{
		GameMain game = CreateGame("eventmap");
		// Color tiles surround the familiar at (2,2), plus one at (2,4), the only cell that may
		// make an obstacle.
		PuzzleManager puzzle = MakeBoard(game, new IntVector2[] { new IntVector2(1, 2), new IntVector2(2, 2), new IntVector2(3, 2), new IntVector2(2, 4) }, new IntVector2(2, 4));
		FamiliarGimmick familiar = new GameObject("Familiar").AddComponent<FamiliarGimmick>();
		puzzle.mFamiliars.Add(familiar);
		familiar.Init(0, new IntVector2(2, 2), puzzle);
		RunUntil(() => familiar.IsStay());
		Assert.False(familiar.Move());
		// (1,2), next to the familiar, is hit; (2,4) is not yet.
		Assert.True(familiar.HitCheck(new IntVector2(1, 2)));
		Assert.False(familiar.HitCheck(new IntVector2(2, 4)));

		// Two crushes in the same turn; neither empties its strength.
		Assert.False(familiar.OnCrush(new IntVector2(1, 2)));
		Assert.False(familiar.OnCrush(new IntVector2(3, 2)));
		RunUntil(() => familiar.IsStay());
		// On the next turn the familiar moves and ends on (2,4), the color tile with the obstacle
		// area.
		Assert.True(familiar.Move());
		RunUntil(() => familiar.HitCheck(new IntVector2(2, 4)) && familiar.IsStay());

		// A crush at (3,4), beside its new cell, in a new turn ends it.
		Assert.True(familiar.OnCrush(new IntVector2(3, 4)));
	}
}

