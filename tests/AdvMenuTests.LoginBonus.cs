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
		GoHome(StartAdvMenu(mDir, false, false));
		Assert.True(GameMain.Instance.mLoginBonusData.HasLoginData);
		Assert.Null(GameObject.Find("LoginBonusScreen"));

		for (int i = 0; i < 2; i++)
		{
			StartAdvMenu(mDir);
			Assert.Equal(3, GameMain.Instance.mPlayer.LifeCount);
			Assert.Equal(2, GameMain.Instance.mPlayer.GetBoosterNum(Def.BOOSTER_KIND.RAINBOW));
		}
	}
}
