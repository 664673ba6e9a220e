using System;
using UnityEngine;
using Xunit;
using static TestScene;

// The adventure battle (GameStateAdvPuzzle) in the start's scene, entered through the adventure menu,
// with moves made as a player makes them: a tap on a tile and a tap on its neighbour.
[Collection("Engine")]
public partial class AdvPuzzleTests : IDisposable
{
	private readonly string mDir = NewFolder("advpuzzle");
	// a new player's gems pay for one draw of the gacha (50 gems)
	private readonly GameServer mServer = StartServer(new GameServer { StartFreeGem = 50 });
	private GameStateManager mManager;

	public void Dispose()
	{
		mServer.Stop();
	}

	private GameStateAdvMenuParent Menu()
	{
		RunUntil(() => mManager.mGameState is GameStateAdvMenuParent);
		GameStateAdvMenuParent menu = (GameStateAdvMenuParent)mManager.mGameState;
		RunUntil(() => menu.mState.GetStatus() == GameStateAdvMenuParent.STATE.HOME_MAIN);
		return menu;
	}

	// the menu plays a stage as the dungeon screen's GO does: the stage is chosen and the screen ends
	private GameStateAdvPuzzle Play(int a_stage)
	{
		GameStateAdvMenuParent menu = Menu();
		menu.SetPlayStage(GameMain.Instance.mAdvStageDataDict[a_stage]);
		GameObject.Find("SubGameStateAdvHome").GetComponent<AdvSubGameState>().EndRequest();
		return Battle();
	}

	private GameStateAdvPuzzle Battle()
	{
		RunUntil(() => mManager.mGameState is GameStateAdvPuzzle && mManager.mGameState.isLoadFinished());
		return (GameStateAdvPuzzle)mManager.mGameState;
	}

	private static bool InMain(GameStateAdvPuzzle a_puzzle)
	{
		return a_puzzle.mState.GetStatus() == GameStateAdvPuzzle.STATE.MAIN && a_puzzle.mPuzzleManager.mState.GetStatus() == AdvPuzzleManager.STATE.IDLE && !a_puzzle.mPuzzleManager.mMoveFinished;
	}

	// the kind at (x, y) with the two cells a and b swapped
	private static Def.TILE_KIND KindAt(PuzzleTile[,] a_tiles, int x, int y, int ax, int ay, int bx, int by)
	{
		if (x == ax && y == ay) return a_tiles[bx, by].Kind;
		if (x == bx && y == by) return a_tiles[ax, ay].Kind;
		return a_tiles[x, y].Kind;
	}

	// the kind of a run of three the swap makes through (x, y), or NORMAL
	private static Def.TILE_KIND RunAt(PuzzleTile[,] a_tiles, int x, int y, int ax, int ay, int bx, int by)
	{
		Def.TILE_KIND kind = KindAt(a_tiles, x, y, ax, ay, bx, by);
		int w = a_tiles.GetLength(0), h = a_tiles.GetLength(1);
		for (int d = 0; d < 2; d++)
		{
			int n = 1;
			for (int s = -1; s <= 1; s += 2)
			{
				for (int i = 1; ; i++)
				{
					int cx = x + (d == 0 ? s * i : 0), cy = y + (d == 1 ? s * i : 0);
					if (cx < 0 || cy < 0 || cx >= w || cy >= h || KindAt(a_tiles, cx, cy, ax, ay, bx, by) != kind) break;
					n++;
				}
			}
			if (n >= 3) return kind;
		}
		return Def.TILE_KIND.NORMAL;
	}

	// one move: a swap of two neighbouring tiles that makes a run, one of a_kind when there is one
	private static void Move(GameStateAdvPuzzle a_puzzle, Def.TILE_KIND a_kind)
	{
		PuzzleTile[,] tiles = a_puzzle.mPuzzleManager.mTiles;
		string[] best = null;
		for (int x = 0; x < tiles.GetLength(0); x++)
		{
			for (int y = 0; y < tiles.GetLength(1); y++)
			{
				for (int d = 0; d < 2; d++)
				{
					int bx = x + 1 - d, by = y + d;
					if (bx >= tiles.GetLength(0) || by >= tiles.GetLength(1)) continue;
					Def.TILE_KIND run = RunAt(tiles, x, y, x, y, bx, by);
					if (run == Def.TILE_KIND.NORMAL) run = RunAt(tiles, bx, by, x, y, bx, by);
					if (run == Def.TILE_KIND.NORMAL) continue;
					if (best == null || run == a_kind) best = new string[] { "Tile_" + x + "_" + y, "Tile_" + bx + "_" + by };
				}
			}
		}
		GameObject board = a_puzzle.mPuzzleManager.transform.Find("Board").gameObject;
		Tap(board, best[0]);
		Tap(board, best[1]);
		EngineHost.RunFrame();
	}

	// the clear dialog's Next, once it has checked the network and waits for the player
	private static void TapNext()
	{
		AdvClearTrophysDialog dialog = GameObject.Find("AdvClearTrophysDialog").GetComponent<AdvClearTrophysDialog>();
		RunUntil(() => dialog.StateStatus == AdvClearTrophysDialog.STATE.MAIN);
		Tap(dialog.gameObject, " NextButton");
	}

	// moves of a_kind tiles, each after the enemies' turn, until a_done holds
	private static void PlayUntil(GameStateAdvPuzzle a_puzzle, Def.TILE_KIND a_kind, Func<bool> a_done)
	{
		RunUntil(() =>
		{
			if (InMain(a_puzzle))
			{
				Move(a_puzzle, a_kind);
			}
			return a_done();
		}, 20000);
	}

	// A new player's first adventure: the menu gives the first formation (character 1 in the centre)
	// and starts the tutorial battle, whose skill is one turn from charged. After one move the
	// character's tap opens AdvSkillGoDialog (tutorial 2_2), cancelled and opened again, GO runs the
	// skill on the enemy and its cut-in completes the initial tutorial and closes its message; the
	// battle is won and the menu, its notice closed, answers again with no tutorial message left; its
	// gacha tutorial ends and the day's login bonus shows.
	[Fact]
	public void NewPlayerPlaysTheTutorialBattleAndSkillThenHasAWorkingMenu()
	{
		mManager = CreateStart(mDir);
		RunUntil(() => GameMain.IsLoaded);
		GameMain game = GameMain.Instance;
		game.InitNetwork();
		mManager.SetNextGameState(GameStateManager.GAME_STATE.ADVMENU);
		GameStateAdvPuzzle puzzle = Battle();
		Assert.Equal(60002, game.mCurrentAdvStageData.index);
		AdvCharacterInstance chara = puzzle.mCharacterManager.mCharArray[2];
		Assert.Equal(1, chara.character.Data.ID);

		RunUntil(() => InMain(puzzle));
		Move(puzzle, Def.TILE_KIND.COLOR0);
		RunUntil(() => InMain(puzzle));
		Assert.True(chara.character.CheckSkillCharge());
		AdvEnemyInstance enemy = puzzle.mEnemyManager.mEnemyArray[0];
		float hp = enemy.enemy.currentHp;

		// Cancel leaves step 2_2 playing; the second tap opens the dialog and the step's message again
		for (int i = 0; i < 2; i++)
		{
			RunUntil(() => InMain(puzzle));
			UICamera.Tap(chara.gameObject);
			AdvSkillGoDialog skill = null;
			RunUntil(() => (skill = UnityEngine.Object.FindObjectOfType<AdvSkillGoDialog>()) != null && skill.StateStatus == AdvSkillGoDialog.STATE.MAIN);
			TutorialMessage(Def.TUTORIAL_INDEX.ADV_INITIAL_PUZZLE_2_2);
			Tap(skill.gameObject, i == 0 ? "ButtonCancel" : "SkillGoButton");
		}
		RunUntil(() => game.mTutorialManager.IsInitialAdvTutorialCompleted());
		RunUntil(() => puzzle.mState.GetStatus() != GameStateAdvPuzzle.STATE.SKILL_WAIT);
		// the skill takes over 100 HP, or all of it where the first move's cascades left less
		Assert.True(enemy.enemy.currentHp < hp - 100f || enemy.enemy.currentHp == 0f);
		Assert.False(chara.character.CheckSkillCharge());

		PlayUntil(puzzle, Def.TILE_KIND.COLOR0, () => GameObject.Find("AdvClearTrophysDialog") != null);
		TapNext();
		GameStateAdvMenuParent menu = Menu();
		CloseAdvNotice();
		EngineHost.RunFrames(30);
		Assert.Equal(GameStateAdvMenuParent.STATE.HOME_MAIN, menu.mState.GetStatus());
		Assert.False(menu.IsBusy());
		Assert.True(game.mAdvStageDataDict[60002].SaveData.mClear);
		Assert.Null(GameObject.Find("TutorialMessageDialog"));
		GachaTutorial(mManager);
		RunUntil(() => GameObject.Find("LoginBonusScreen") != null);
	}

	// Stage 101, with a second character drawn from the gacha and put into the party on the team
	// screen: moves crush tiles, the characters' charge goes into attacks on the enemies, the first
	// wave's win brings the boss wave and its win clears the stage: saved
	// (cleared, a win) and rewarded (the first-clear reward), the clear dialog's Next back at the menu.
	[Fact]
	public void Stage101IsWonWaveByWaveSavedRewardedAndBackAtTheMenu()
	{
		mManager = StartAdvMenu(mDir);
		AdvGachaTeamTests.DrawIntoParty(Menu());
		UICamera.Tap(GameObject.Find("HomeButton"));
		GameStateAdvPuzzle puzzle = Play(101);
		GameMain game = GameMain.Instance;
		AdvCharacterManager chara = puzzle.mCharacterManager;
		Assert.Equal(2, chara.mCharArray[1].character.Data.ID);
		Assert.Equal(2, puzzle.mEnemyManager.GetCanTargetedEnemyInstances().Count);

		// moves crushing red tiles charge the characters, whose attacks fell the first wave's enemies
		// (with two characters they may fall before attacking back: the lost stage shows the attacks)
		PlayUntil(puzzle, Def.TILE_KIND.COLOR0, () => game.mCurrentWaveIndex == 1);
		Assert.Equal(AdvWaveData.WAVEKIND.BOSS, game.CurrentWaveData.WaveKind);
		PlayUntil(puzzle, Def.TILE_KIND.COLOR0, () => GameObject.Find("AdvClearTrophysDialog") != null);
		TapNext();
		Menu();

		// the first-clear reward 1 is given on the server and in the player's list
		Assert.Contains(1L, game.mPlayer.AdvSaveData.AdvGotRewardList);
		Assert.Contains(1, mServer.Users[game.mPlayer.Data.UUID].GotRewards);
		game.LoadAdvSaveData();
		AdvStageSaveData save = game.mAdvStageDataDict[101].SaveData;
		Assert.True(save.mClear);
		Assert.Equal(1, save.mWinCount);
	}

	// Crushed tiles of the party's colour fly to its character and are gone once they arrive.
	[Fact]
	public void CrushedTilesAreRemovedAfterTheirMove()
	{
		mManager = StartAdvMenu(mDir);
		GameStateAdvPuzzle puzzle = Play(101);
		RunUntil(() => InMain(puzzle));
		GameObject board = puzzle.mPuzzleManager.transform.Find("Board").gameObject;
		PlayUntil(puzzle, Def.TILE_KIND.COLOR0, () => FindAny(board, "CrushedTile") != null);
		RunUntil(() => InMain(puzzle));
		EngineHost.RunFrames(60);
		Assert.Null(FindAny(board, "CrushedTile"));
	}

	// A swap that makes no run is undone and is no move: the tiles go back and the enemies do not act.
	[Fact]
	public void SwapWithoutARunGoesBackAndIsNoMove()
	{
		mManager = StartAdvMenu(mDir);
		GameStateAdvPuzzle puzzle = Play(101);
		RunUntil(() => InMain(puzzle));
		PuzzleTile[,] tiles = puzzle.mPuzzleManager.mTiles;
		int x = 0, y = 0;
		while (RunAt(tiles, x, y, x, y, x + 1, y) != Def.TILE_KIND.NORMAL || RunAt(tiles, x + 1, y, x, y, x + 1, y) != Def.TILE_KIND.NORMAL)
		{
			x = (x + 1) % (tiles.GetLength(0) - 1);
			y += (x == 0) ? 1 : 0;
		}
		PuzzleTile a = tiles[x, y];
		GameObject board = puzzle.mPuzzleManager.transform.Find("Board").gameObject;
		Tap(board, "Tile_" + x + "_" + y);
		Tap(board, "Tile_" + (x + 1) + "_" + y);
		RunUntil(() => puzzle.mPuzzleManager.mState.GetStatus() == AdvPuzzleManager.STATE.SWAP_RETURN);
		RunUntil(() => InMain(puzzle));
		EngineHost.RunFrames(60);
		Assert.Same(a, puzzle.mPuzzleManager.mTiles[x, y]);
		Assert.Equal(GameStateAdvPuzzle.STATE.MAIN, puzzle.mState.GetStatus());
		Assert.Equal(puzzle.mCharacterManager.GetTotalMaxHP(), puzzle.mCharacterManager.GetTotalHP());
	}

	// Stage 102's enemies outlast the party: when its HP is gone the loss is saved and the game is
	// back at the menu.
	[Fact]
	public void LostStageIsSavedAndReturnsToTheMenu()
	{
		mManager = StartAdvMenu(mDir);
		GameStateAdvPuzzle puzzle = Play(102);
		PlayUntil(puzzle, Def.TILE_KIND.COLOR1, () => puzzle.mCharacterManager.CheckAllDead());
		Menu();
		GameMain game = GameMain.Instance;
		game.LoadAdvSaveData();
		Assert.Equal(1, game.mAdvStageDataDict[102].SaveData.mLoseCount);
		Assert.False(game.mAdvStageDataDict[102].SaveData.mClear);
	}

	// The pause button's dialog: GIVEUP (after its confirmation) leaves the battle for the menu.
	[Fact]
	public void GiveUpReturnsToTheMenu()
	{
		mManager = StartAdvMenu(mDir);
		GameStateAdvPuzzle puzzle = Play(101);
		RunUntil(() => InMain(puzzle));
		Tap(puzzle.mRoot, "PauseButton");
		RunUntil(() => GameObject.Find("ButtonGiveup") != null);
		EngineHost.RunFrames(60);
		UICamera.Tap(GameObject.Find("ButtonGiveup"));
		RunUntil(() => GameObject.Find("ButtonPositive") != null);
		EngineHost.RunFrames(60);
		UICamera.Tap(GameObject.Find("ButtonPositive"));
		Menu();
		Assert.False(GameMain.Instance.mAdvStageDataDict[101].SaveData.mClear);
	}
}
