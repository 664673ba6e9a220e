using System;
using UnityEngine;
using Xunit;
using static TestScene;

// イベントのコースのマップ: 出荷したルート(Data/MapRoute_EV<番号>_0.bin、ステージ 1～4、ステージ 2～4 へのライン、
// ステージ 3 の前のイベントのロードブロック)からページを作る
public partial class EventMapTests
{
	// 始まりの場面(UI ルート、カメラ、GameMain と GameStateManager)でロゴの読み込み(保存データとサーバー)を終えてから
	// イベントの画面へ。a_prepare は読む前にプレイヤーを整える
	private T StartEventState<T>(int a_eventID, GameStateManager.GAME_STATE a_state, Action<GameMain> a_prepare) where T : GameStateSMMapBase
	{
		mServer = StartServer(new GameServer());
		GameStateManager manager = CreateStart(NewFolder("eventmap"));
		GameMain game = GameMain.Instance;
		RunUntil(() => GameMain.IsLoaded);
		game.mPlayer.Data.CurrentEventID = a_eventID;
		a_prepare(game);
		manager.SetNextGameState(a_state);
		for (int i = 0; i < 600 && !(manager.mGameState is T && manager.mGameState.isLoadFinished()); i++)
		{
			EngineHost.RunFrame();
		}
		return (T)manager.mGameState;
	}

	// ステージ 1 を星 2 つでクリアし、アバターはステージ 2 に立っている記録
	private static Action<GameMain> ClearedFirstStage(int a_eventID, Def.EVENT_TYPE a_type)
	{
		return (GameMain a_game) =>
		{
			PlayerEventData data = new PlayerEventData();
			data.NewCreate(a_eventID, 1, a_type);
			data.CourseData[0].StageClearData.Add(new PlayerEventClearData { StageNo = 100, GotStars = 2, EventID = a_eventID });
			data.CourseData[0].AvatarNodeName = "Stage2";
			a_game.mPlayer.Data.SetMapData(a_eventID, data);
		};
	}

	// ラリーのステージ 3 の前のロードブロック(出荷データでは星 6 つで開く。鍵のアクセサリ 101 を a_owned なら持っている)
	private static Action<GameMain> StarGatedRally(bool a_owned)
	{
		return (GameMain a_game) =>
		{
			ClearedFirstStage(1, Def.EVENT_TYPE.SM_RALLY)(a_game);
			if (a_owned)
			{
				a_game.mPlayer.UnlockAccessory(101);
			}
		};
	}

	// ラリーとスター: ルートのステージごとのボタン(クリアは星の数とクリアの絵)、ラインと、記録した場所に立つアバター
	[Theory]
	[InlineData(1, Def.EVENT_TYPE.SM_RALLY, GameStateManager.GAME_STATE.EVENT_RALLY)]
	[InlineData(3, Def.EVENT_TYPE.SM_STAR, GameStateManager.GAME_STATE.EVENT_STAR)]
	public void EventPage_BuildsCourseMapWithStarsLinesAndAvatar(int a_eventID, Def.EVENT_TYPE a_type, GameStateManager.GAME_STATE a_state)
	{
		SMMapPage page = StartEventState<GameStateSMMapBase>(a_eventID, a_state, ClearedFirstStage(a_eventID, a_type)).MapPage;
		Assert.IsType(a_type == Def.EVENT_TYPE.SM_RALLY ? typeof(SMEventRallyPage) : typeof(SMEventStarPage), page);
		string key = "MAP_EV" + a_eventID + "_STAGEBUTTON";
		MapStageButton cleared = page.GetStageButton(100);
		Assert.Equal(2, cleared.StarNum);
		Assert.Equal(key + "_CLEAR", cleared.CurrentAnimeKey);
		Assert.Equal(key + "_LOCK", page.GetStageButton(400).CurrentAnimeKey);
		Assert.NotNull(page.GetLine(200));
		Assert.NotNull(page.GetLine(400));
		Vector3 stage2 = page.GetStageButton(200).transform.localPosition;
		Assert.Equal(new Vector2(stage2.x, stage2.y), new Vector2(page.Avater.Position.x, page.Avater.Position.y));
	}

	// ラリー2: コースのマップ 1 枚ごとの部品(背景)を作る
	[Fact]
	public void Rally2State_BuildsItsMapPart()
	{
		GameStateEventRally2 state = StartEventState<GameStateEventRally2>(2, GameStateManager.GAME_STATE.EVENT_RALLY2, ClearedFirstStage(2, Def.EVENT_TYPE.SM_RALLY2));
		SMEventRally2Part part = Assert.Single(state.Parts);
		Assert.False(part.IsActiveLoading);
		Assert.NotNull(part.GetComponentInChildren<SMEventBG>());
	}

	// クリアしたステージから次のステージとラインを開く。ロードブロックの先はそのアクセサリを持つまで開かない
	[Fact]
	public void RallyPage_ClearedStageOpensNextStagesAndLines()
	{
		GameStateEventRally state = StartEventState<GameStateEventRally>(1, GameStateManager.GAME_STATE.EVENT_RALLY, StarGatedRally(false));
		SMEventRallyPage page = state.Page;
		Player player = GameMain.Instance.mPlayer;
		page.UnlockNewStage(200, 100, 100);
		Assert.Equal(Player.STAGE_STATUS.UNLOCK, player.GetStageStatus(Def.SERIES.SM_EV, 1, 0, 200));
		Assert.Equal(new int[] { 200 }, player.LineUnlockList);
		page.OpenNextLine(100);
		Assert.Equal(new int[] { 300 }, player.LineOpenList);

		PlayerMapData map = page.OnGetMapData();
		map.StageClearData.Add(new PlayerEventClearData { StageNo = 200, GotStars = 1, EventID = 1 });
		player.StageUnlockList.Clear();
		page.UnlockNewStage(300, 200, 200);
		Assert.Equal(Player.STAGE_STATUS.LOCK, player.GetStageStatus(Def.SERIES.SM_EV, 1, 0, 300));
		Assert.Empty(player.LineUnlockList);

		player.UnlockAccessory(101);
		page.UnlockNewStage(300, 200, 200);
		Assert.Equal(Player.STAGE_STATUS.UNLOCK, player.GetStageStatus(Def.SERIES.SM_EV, 1, 0, 300));
		Assert.Equal(new int[] { 300 }, player.LineUnlockList);
	}

	// 星で開くイベントのロードブロック: 鍵のアクセサリが無いうちは閉じたまま置き、あれば開いた記録を付ける
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void RallyPart_EventRoadBlockStaysShutUntilItsAccessoryIsOwned(bool a_owned)
	{
		GameStateEventRally state = StartEventState<GameStateEventRally>(1, GameStateManager.GAME_STATE.EVENT_RALLY, StarGatedRally(a_owned));
		Assert.NotNull(state.Page.GetEventRoadBlock(300));
		Assert.Equal(a_owned, state.Page.OnGetMapData().IsUnlockedRoadBlock(1));
		Assert.Equal(a_owned, GameMain.Instance.mPlayer.UnlockedRBList.Contains(300));
	}
}
