using System;
using System.IO;
using UnityEngine;
using Xunit;

// The start: the scene of example/Program.cs, the server stand-in on loopback, frames and taps.
[Collection("Engine")]
public class BootTests : IDisposable
{
	private readonly string mDir;
	private readonly GameServer mServer = new GameServer();

	public BootTests()
	{
		mDir = Path.Combine(Path.GetTempPath(), "boot_" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(mDir);
		System.Net.Sockets.TcpListener l = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		l.Start();
		int port = ((System.Net.IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		mServer.Start(port);
		Environment.SetEnvironmentVariable(Network.SERVER_URL_ENV, mServer.BaseUrl);
	}

	public void Dispose()
	{
		mServer.Stop();
	}

	// the root objects the start builds (example/Program.cs CreateScene)
	private GameStateManager CreateScene()
	{
		EngineHost.Reset();
		string data = Path.Combine(AppContext.BaseDirectory, "Data");
		EngineHost.SetFolders(data, mDir, mDir, data);
		EngineHost.ResourcesFolder = Path.Combine(data, "Resources");
		GameMain.IsLoaded = false;
		GameObject root = new GameObject("UI Root");
		root.AddComponent<UIRoot>();
		GameObject camera = Util.CreateGameObject("Camera", root);
		Camera cam = camera.AddComponent<Camera>();
		camera.AddComponent<UICamera>();
		Util.CreateGameObject("Anchor", camera).AddComponent<UIAnchor>().uiCamera = cam;
		GameObject game = new GameObject("GameStateManager");
		game.AddComponent<GameMain>();
		return game.AddComponent<GameStateManager>();
	}

	// frames with a short pause, so the server's answers arrive; stops when a_done holds
	private static bool RunUntil(Func<bool> a_done, int a_max = 3000)
	{
		for (int i = 0; i < a_max; i++)
		{
			if (a_done()) return true;
			EngineHost.RunFrame();
			System.Threading.Thread.Sleep(1);
		}
		return a_done();
	}

	// a finger on the screen: the mouse goes down and up
	private static void TapScreen()
	{
		EngineHost.SetMouse(Vector3.zero, true);
		EngineHost.RunFrame();
		EngineHost.SetMouse(Vector3.zero, false);
		EngineHost.RunFrame();
	}

	private static string SpriteName(string a_name)
	{
		GameObject go = GameObject.Find(a_name);
		return (go != null && go.activeInHierarchy) ? go.GetComponent<UISprite>().spriteName : null;
	}

	private GameStateManager BootToTitle()
	{
		GameStateManager gsm = CreateScene();
		Assert.True(RunUntil(() => SpriteName("Attention") != null, 200));
		// the caution screen takes taps after half a second
		EngineHost.RunFrames(60);
		TapScreen();
		Assert.True(RunUntil(() => gsm.CurrentState != GameStateManager.GAME_STATE.LOGO));
		return gsm;
	}

	// The program starts in GameStateLogo: the caution screen waits for a tap, then the logos show.
	[Fact]
	public void LogoShowsCautionWaitsForTapThenLogos()
	{
		GameStateManager gsm = CreateScene();
		EngineHost.RunFrames(120);
		Assert.Equal(GameStateManager.GAME_STATE.LOGO, gsm.CurrentState);
		Assert.Equal("caution", SpriteName("Attention"));
		Assert.Null(SpriteName("Logo"));
		TapScreen();
		Assert.True(RunUntil(() => SpriteName("Logo") == "splash_SYVALIX00", 120));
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
		GameStateManager gsm = CreateScene();
		Assert.True(RunUntil(() => SpriteName("Attention") != null, 200));
		// the caution screen takes taps after half a second
		EngineHost.RunFrames(60);
		TapScreen();
		Assert.True(RunUntil(() => GameObject.Find("ConnectErrorDialog") != null));
		Assert.True(GameMain.MaintenanceMode);
		mServer.MaintenanceMode = false;
		Assert.True(RunUntil(() => GameObject.Find("UI Root/Camera/Anchor/ConnectErrorDialog/ButtonRetry") != null, 200));
		// the dialog takes taps once it has opened
		EngineHost.RunFrames(60);
		UICamera.Tap(GameObject.Find("UI Root/Camera/Anchor/ConnectErrorDialog/ButtonRetry"));
		Assert.True(RunUntil(() => gsm.CurrentState == GameStateManager.GAME_STATE.TITLE));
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
