using System;
using UnityEngine;
using Xunit;
using static TestScene;

// The start: the scene of example/Program.cs, the server stand-in on loopback, frames and taps.
[Collection("Engine")]
public class BootTests : IDisposable
{
	private readonly string mDir = NewFolder("boot");
	private readonly GameServer mServer = StartServer(new GameServer());

	public void Dispose()
	{
		mServer.Stop();
	}

	private static string SpriteName(string a_name)
	{
		GameObject go = GameObject.Find(a_name);
		return (go != null && go.activeInHierarchy) ? go.GetComponent<UISprite>().spriteName : null;
	}

	private GameStateManager BootToTitle()
	{
		GameStateManager gsm = CreateStart(mDir);
		RunUntil(() => SpriteName("Attention") != null, 200);
		// the caution screen takes taps after half a second
		EngineHost.RunFrames(60);
		TapScreen();
		RunUntil(() => gsm.CurrentState != GameStateManager.GAME_STATE.LOGO);
		return gsm;
	}

	// The program starts in GameStateLogo: the caution screen waits for a tap, then the logos show.
	[Fact]
	public void LogoShowsCautionWaitsForTapThenLogos()
	{
		GameStateManager gsm = CreateStart(mDir);
		EngineHost.RunFrames(120);
		Assert.Equal(GameStateManager.GAME_STATE.LOGO, gsm.CurrentState);
		Assert.Equal("caution", SpriteName("Attention"));
		Assert.Null(SpriteName("Logo"));
		TapScreen();
		RunUntil(() => SpriteName("Logo") == "splash_SYVALIX00", 120);
		Assert.Null(SpriteName("Attention"));
	}

	// A first run loads, signs in to the server stand-in through the whole chain and sets TITLE with
	// UserDataInfo.IsInstalled; the next run reads the saved files.
	[Fact]
	public void BootRunsServerStepsAndSetsTitleThenReadsSavesNextTime()
	{
		GameStateManager gsm = BootToTitle();
		Assert.Equal(GameStateManager.GAME_STATE.TITLE, gsm.CurrentState);
		GameMain game = GameMain.Instance;
		Assert.True(game.mPlayer.UUID != 0);
		Assert.Single(mServer.Users);
		Assert.True(GameMain.mSegmentProfileSucceed && GameMain.mGetGameDataSucceed && GameMain.mGetGemCountSucceed);
		Assert.True(GameMain.mAdvGetSaveDataSucceed && GameMain.mAdvCheckMasterTableVerSucceed && GameMain.mAdvGetAllItemSucceed);
		Assert.True(UserDataInfo.Instance.mShowInheriting);

		game.Save();
		game.SaveAdvData(false, false, false);
		BootToTitle();
		Assert.Equal(UserDataInfo.DATA_STATE.LOADED, UserDataInfo.Instance.mDataState);
		Assert.Equal(UserDataInfo.DATA_STATE.LOADED, UserDataInfo.Instance.mAdvDataState);
		Assert.Single(mServer.Users);
	}

	// Maintenance shows the retry dialog and checks again on retry; the boot then goes on.
	[Fact]
	public void MaintenanceShowsRetryDialogAndChecksAgain()
	{
		mServer.MaintenanceMode = true;
		GameStateManager gsm = CreateStart(mDir);
		RunUntil(() => SpriteName("Attention") != null, 200);
		// the caution screen takes taps after half a second
		EngineHost.RunFrames(60);
		TapScreen();
		RunUntil(() => GameObject.Find("ConnectErrorDialog") != null);
		Assert.True(GameMain.MaintenanceMode);
		mServer.MaintenanceMode = false;
		RunUntil(() => GameObject.Find("UI Root/Camera/Anchor/ConnectErrorDialog/ButtonRetry") != null, 200);
		// the dialog takes taps once it has opened
		EngineHost.RunFrames(60);
		UICamera.Tap(GameObject.Find("UI Root/Camera/Anchor/ConnectErrorDialog/ButtonRetry"));
		RunUntil(() => gsm.CurrentState == GameStateManager.GAME_STATE.TITLE);
		Assert.False(GameMain.MaintenanceMode);
	}

	// A finished service skips the server steps and sets SERVICE_FINISH.
	[Fact]
	public void ServiceFinishedSkipsServerStepsAndSetsServiceFinish()
	{
		mServer.ServiceFinished = true;
		GameStateManager gsm = BootToTitle();
		Assert.Equal(GameStateManager.GAME_STATE.SERVICE_FINISH, gsm.CurrentState);
		Assert.Empty(mServer.Users);
	}
}
