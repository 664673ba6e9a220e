using System;
using System.IO;
using UnityEngine;
using Xunit;

// The adventure menu (GameStateAdvMenuParent) through GameStateManager, in the start's scene, against
// the server stand-in on loopback.
[Collection("Engine")]
public class AdvMenuTests : IDisposable
{
	private readonly string mDir;
	private readonly GameServer mServer = new GameServer();

	public AdvMenuTests()
	{
		mDir = Path.Combine(Path.GetTempPath(), "advmenu_" + Guid.NewGuid().ToString("N"));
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

	private static void RunUntil(Func<bool> a_done)
	{
		for (int i = 0; i < 5000 && !a_done(); i++)
		{
			EngineHost.RunFrame();
			System.Threading.Thread.Sleep(1);
		}
		Assert.True(a_done());
	}

	// SetNextGameState(ADVMENU) creates the menu; LoadGameState builds the bars, plays BGM_GC_HOME and
	// starts the network chain; the home screen then shows and the bottom bar's Team button opens the team.
	[Fact]
	public void AdvMenuLoadsRunsNetworkShowsAndAnswersTeamButton()
	{
		GameStateManager manager = CreateScene();
		EngineHost.RunFrames(2);
		GameMain game = GameMain.Instance;
		game.InitNetwork();
		game.mTutorialManager.TutorialComplete(Def.TUTORIAL_INDEX.ADV_INITIAL_PUZZLE_2_3);
		game.mTutorialManager.GashaAdvTutorialComplete();
		game.mTutorialManager.TeamAdvTutorialComplete();
		manager.SetNextGameState(GameStateManager.GAME_STATE.ADVMENU);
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

	// The login bonus comes once a day: the stand-in's bonus arrives on the first call only.
	[Fact]
	public void LoginBonusArrivesOncePerDay()
	{
		mServer.LoginBonus.Add(new System.Collections.Generic.Dictionary<string, object> { { "login_id", 3 }, { "is_display", 1 } });
		CreateScene();
		GameMain game = GameMain.Instance;
		game.InitNetwork();
		game.Network_UserAuth();
		RunUntil(() => GameMain.mUserAuthCheckDone);
		game.Network_LoginBonus();
		RunUntil(() => GameMain.mLoginBonusCheckDone);
		Assert.True(game.mLoginBonusData.HasLoginData);
		Assert.True(game.mLoginBonusData.GetLoginBonus(3).IsDislpay);
		game.Network_LoginBonus();
		RunUntil(() => GameMain.mLoginBonusCheckDone);
		Assert.False(game.mLoginBonusData.HasLoginData);
	}
}
