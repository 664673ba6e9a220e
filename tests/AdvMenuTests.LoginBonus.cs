using UnityEngine;
using Xunit;
using static TestScene;

public partial class AdvMenuTests
{
	// A new player past the initial and team tutorials (as StartAdvMenu marks them) gets the day's login
	// bonus at the menu, held while the gacha tutorial is not done, and closes the game. After the restart
	// the gacha tutorial ends and the held bonus shows and gives its rewards (3 hearts, 2 rainbows); a
	// further restart shows and gives nothing again.
	[Fact]
	public void LoginBonusHeldBeforeTheGachaTutorialIsGivenOnceAfterARestart()
	{
		GameStateManager manager = CreateStart(mDir);
		RunUntil(() => GameMain.IsLoaded);
		GameMain game = GameMain.Instance;
		game.InitNetwork();
		game.mTutorialManager.TutorialComplete(Def.TUTORIAL_INDEX.ADV_INITIAL_PUZZLE_2_3);
		game.mTutorialManager.TeamAdvTutorialComplete();
		manager.SetNextGameState(GameStateManager.GAME_STATE.ADVMENU);
		GoHome(manager);
		Assert.True(game.mLoginBonusData.HasLoginData);
		Assert.Null(GameObject.Find("LoginBonusScreen"));

		for (int i = 0; i < 2; i++)
		{
			StartAdvMenu(mDir);
			Assert.Equal(3, GameMain.Instance.mPlayer.LifeCount);
			Assert.Equal(2, GameMain.Instance.mPlayer.GetBoosterNum(Def.BOOSTER_KIND.RAINBOW));
		}
	}
}
