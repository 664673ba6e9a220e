using UnityEngine;
using Xunit;
using static TestScene;

public partial class AdvPuzzleTests
{
	// The dungeon screen asks the server about the first-clear reward (1) of the stages not cleared
	// (101 and 102); stage 102 is then lost before ever cleared: the menu after the battle gives no
	// reward 1, neither on the server nor in the player's list; the later clear of stage 101 gives it,
	// still in the list after a restart.
	[Fact]
	public void LostUnclearedStageGivesNoFirstClearRewardAClearDoes()
	{
		mManager = StartAdvMenu(mDir);
		GameStateAdvMenuParent menu = Menu();
		UICamera.Tap(GameObject.Find("PlayButton"));
		RunUntil(() => menu.mState.GetStatus() == GameStateAdvMenuParent.STATE.DUNGEON_MAIN && !menu.IsBusy());
		UICamera.Tap(GameObject.Find("HomeButton"));
		GameStateAdvPuzzle puzzle = Play(102);
		PlayUntil(puzzle, Def.TILE_KIND.COLOR1, () => puzzle.mCharacterManager.CheckAllDead());
		Menu();
		GameMain game = GameMain.Instance;
		Assert.DoesNotContain(1L, game.mPlayer.AdvSaveData.AdvGotRewardList);
		Assert.DoesNotContain(1, mServer.Users[game.mPlayer.Data.UUID].GotRewards);

		puzzle = Play(101);
		PlayUntil(puzzle, Def.TILE_KIND.COLOR0, () => GameObject.Find("AdvClearTrophysDialog") != null);
		TapNext();
		Menu();
		Assert.Contains(1L, game.mPlayer.AdvSaveData.AdvGotRewardList);
		Assert.Contains(1, mServer.Users[game.mPlayer.Data.UUID].GotRewards);
		StartAdvMenu(mDir);
		Assert.Contains(1L, GameMain.Instance.mPlayer.AdvSaveData.AdvGotRewardList);
	}
}
