using System;
using UnityEngine;
using Xunit;
using static TestScene;

// The adventure menu (GameStateAdvMenuParent) through GameStateManager, in the start's scene, against
// the server stand-in on loopback.
[Collection("Engine")]
public class AdvMenuTests : IDisposable
{
	private readonly string mDir = NewFolder("advmenu");
	private readonly GameServer mServer = StartServer(new GameServer());

	public void Dispose()
	{
		mServer.Stop();
	}

	// SetNextGameState(ADVMENU) creates the menu; LoadGameState builds the bars, plays BGM_GC_HOME and
	// starts the network chain; the home screen then shows and the bottom bar's Team button opens the team.
	[Fact]
	public void AdvMenuLoadsRunsNetworkShowsAndAnswersTeamButton()
	{
		GameStateManager manager = StartAdvMenu(mDir);
		GameMain game = GameMain.Instance;
		RunUntil(() => manager.mGameState is GameStateAdvMenuParent && GameObject.Find("BottomBarGO") != null);
		GameStateAdvMenuParent menu = (GameStateAdvMenuParent)manager.mGameState;
		Assert.NotNull(GameObject.Find("TopBarGO"));
		Assert.Equal("BGM_GC_HOME", game.GetMusicKey(0));

		RunUntil(() => menu.mState.GetStatus() == GameStateAdvMenuParent.STATE.HOME_MAIN);
		Assert.True(GameMain.mUserAuthSucceed && GameMain.mLoginBonusSucceed && GameMain.mAdvGetMailSucceed);
		Assert.Single(mServer.Users);
		Assert.True(GameObject.Find("GlobalMenuPanel").activeInHierarchy);

		UICamera.Tap(GameObject.Find("TeamButton"));
		RunUntil(() => menu.mState.GetStatus() == GameStateAdvMenuParent.STATE.TEAM_MAIN);
		Assert.Equal(GameStateAdvMenuParent.MODE.TEAM, menu.mMode);
	}

	// The login bonus comes once a day: the stand-in's bonus (its data file's first day) arrives on the first call only.
	[Fact]
	public void LoginBonusArrivesOncePerDay()
	{
		CreateStart(mDir);
		// the logo's start loading makes a new player (with no user number) from the saves: wait till it is done
		RunUntil(() => GameMain.IsLoaded);
		GameMain game = GameMain.Instance;
		game.InitNetwork();
		game.Network_UserAuth();
		RunUntil(() => GameMain.mUserAuthCheckDone);
		game.Network_LoginBonus();
		RunUntil(() => GameMain.mLoginBonusCheckDone);
		Assert.True(game.mLoginBonusData.HasLoginData);
		Assert.True(game.mLoginBonusData.GetLoginBonus(1).IsDislpay);
		game.Network_LoginBonus();
		RunUntil(() => GameMain.mLoginBonusCheckDone);
		Assert.False(game.mLoginBonusData.HasLoginData);
	}
}
