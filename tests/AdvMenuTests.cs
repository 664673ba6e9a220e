using System;
using UnityEngine;
using Xunit;
using static TestScene;

// The adventure menu (GameStateAdvMenuParent) through GameStateManager, in the start's scene, against
// the server stand-in on loopback.
[Collection("Engine")]
public partial class AdvMenuTests : IDisposable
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

	// A new player's first entry home opens the menu's notice (StartAdvMenu closes it, its "don't show
	// again today" box ticked as it opens): the stand-in's adventure settings count one notice, which its
	// close keeps as seen; a restart the same day enters home without it.
	[Fact]
	public void FirstEntryHomeOpensTheNoticeAndKeepsItSeenOverARestart()
	{
		StartAdvMenu(mDir);
		Assert.Equal(1, GameMain.Instance.mPlayer.AdvSaveData.LastEventInfoID);

		StartAdvMenu(mDir);
		EngineHost.RunFrames(30);
		Assert.Null(UnityEngine.Object.FindObjectOfType<WebViewMultiPageDialog>());
		Assert.Equal(1, GameMain.Instance.mPlayer.AdvSaveData.LastEventInfoID);
	}

	// A restart's gacha info fetch fails once (the server is down for maintenance while it answers):
	// the menu sends it again and gets it, and the gacha button later fetches it and opens the gacha menu.
	[Fact]
	public void GachaInfoIsFetchedAgainAfterAFailedFetch()
	{
		StartAdvMenu(mDir);
		GameStateManager manager = StartAdvMenu(mDir, false, false);
		RunUntil(() => manager.mGameState is GameStateAdvMenuParent m && m.mGetGashaInfoState.GetStatus() == GameStateAdvMenuParent.GetGashaInfoState.GASHAINFO_GET);
		GameStateAdvMenuParent menu = (GameStateAdvMenuParent)manager.mGameState;
		mServer.MaintenanceMode = true;
		RunUntil(() => menu.mGetGashaInfoState.GetStatus() == GameStateAdvMenuParent.GetGashaInfoState.GASHAINFO_GET_WAIT);
		// the server answers between frames, before the menu's own maintenance check comes
		System.Threading.Thread.Sleep(1000);
		RunUntil(() => GameMain.mAdvGetGashaInfoCheckDone);
		Assert.False(GameMain.mAdvGetGashaInfoSucceed);
		mServer.MaintenanceMode = false;
		RunUntil(() => GameMain.mAdvGetGashaInfoCheckDone && GameMain.mAdvGetGashaInfoSucceed);

		GoHome(manager);
		UICamera.Tap(GameObject.Find("GasyaButton"));
		RunUntil(() => menu.mState.GetStatus() == GameStateAdvMenuParent.STATE.GACHA_MENU_MAIN);
	}

	// The guide to the adventure counts its showings in the adventure save: closed with its cancel
	// button, it is counted once, and still after a restart.
	[Fact]
	public void GuideToTheAdventureCountIsKeptOverARestart()
	{
		Boot("advmenu", mDir);
		LeadToADVDialog guide = Open<LeadToADVDialog>();
		guide.Init(null);
		RunUntil(() => !guide.GetBusy());
		Tap(guide.gameObject, "ButtonCancel");
		RunUntil(() => guide == null);
		Boot("advmenu", mDir);
		Assert.Equal(1, GameMain.Instance.mPlayer.AdvSaveData.GuideDialogDispCount);
	}
}
