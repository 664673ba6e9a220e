using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

//------------------------------------------------------------------------------
/**
	@brief	The tests' scene: new folders, the scene's root objects, the server stand-in on loopback,
			frames until a condition holds, finding objects by name and taps.
*/
//------------------------------------------------------------------------------
public static class TestScene
{
	// a new empty folder under the temp folder
	public static string NewFolder(string a_prefix)
	{
		string dir = Path.Combine(Path.GetTempPath(), a_prefix + "_" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	// an empty scene; the earlier test's app has quit, and the images and animations it cached went with its scene
	private static void ClearScene()
	{
		EngineHost.Quit();
		EngineHost.Reset();
		ResourceManager.UnloadImageAll(true);
		ResourceManager.UnloadSsAnimationAll(true);
	}

	// an empty scene whose four folders are one new folder, reading the shipped resources
	public static string Reset(string a_prefix)
	{
		ClearScene();
		string dir = NewFolder(a_prefix);
		EngineHost.SetFolders(dir, dir, dir, dir);
		EngineHost.ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Data", "Resources");
		return dir;
	}

	// the dialogs' scene: the UI root with its anchor, and GameMain
	public static GameMain CreateGame(string a_prefix)
	{
		Reset(a_prefix);
		GameObject root = new GameObject("UI Root");
		root.AddComponent<UIRoot>();
		Util.CreateGameObject("Anchor", root).AddComponent<UIAnchor>();
		return new GameObject("GameMain").AddComponent<GameMain>();
	}

	// the root objects the start builds (example/Program.cs CreateScene), with the shipped data and the saves in a_dir
	public static GameStateManager CreateStart(string a_dir)
	{
		ClearScene();
		string data = Path.Combine(AppContext.BaseDirectory, "Data");
		EngineHost.SetFolders(data, a_dir, a_dir, data);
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

	// the start's scene once its boot has loaded (the shipped tables read by the boot's own step), against a
	// server stand-in that stops when the boot is done; the saves in a_dir when given (a restart)
	public static GameMain Boot(string a_prefix, string a_dir = null)
	{
		GameServer server = StartServer(new GameServer());
		try
		{
			CreateStart(a_dir ?? NewFolder(a_prefix));
			RunUntil(() => GameMain.IsLoaded);
		}
		finally
		{
			server.Stop();
			Environment.SetEnvironmentVariable(Network.SERVER_URL_ENV, null);
		}
		return GameMain.Instance;
	}

	// the start's scene, once the logo has read the saves and connected, sent to the adventure menu
	// with its initial and team tutorials done; a new player then (with a_gachaTutorial) closes the notice
	// that the first entry home opens and plays the menu's gacha tutorial; with a_takeLoginBonus run to its
	// home screen, each of the day's login bonus screens closed with a tap
	public static GameStateManager StartAdvMenu(string a_dir, bool a_takeLoginBonus = true, bool a_gachaTutorial = true)
	{
		GameStateManager manager = CreateStart(a_dir);
		RunUntil(() => GameMain.IsLoaded);
		GameMain game = GameMain.Instance;
		game.InitNetwork();
		game.mTutorialManager.TutorialComplete(Def.TUTORIAL_INDEX.ADV_INITIAL_PUZZLE_2_3);
		game.mTutorialManager.TeamAdvTutorialComplete();
		manager.SetNextGameState(GameStateManager.GAME_STATE.ADVMENU);
		if (a_gachaTutorial && !game.mTutorialManager.IsGashaAdvTutorialCompleted())
		{
			CloseAdvNotice();
			GachaTutorial(manager);
		}
		if (a_takeLoginBonus)
		{
			RunUntil(() =>
			{
				GameObject screen = GameObject.Find("LoginBonusScreen");
				if (screen != null)
				{
					Tap(screen, "Back");
				}
				GameStateAdvMenuParent menu = manager.mGameState as GameStateAdvMenuParent;
				return screen == null && menu != null && menu.isLoadFinished() && !menu.IsBusy() && !game.mLoginBonusData.HasLoginData;
			});
			// the tutorial gacha's screen, opened by its banner: its free draw
			if (((GameStateAdvMenuParent)manager.mGameState).mState.GetStatus() == GameStateAdvMenuParent.STATE.GACHA_MAIN)
			{
				AdvGachaTeamTests.CloseResult((GameStateAdvMenuParent)manager.mGameState, AdvGachaTeamTests.Draw());
			}
			GoHome(manager);
		}
		return manager;
	}

	// the menu's gacha tutorial as a new player plays it from home: the gacha button, its first message
	// (1_0) closed with OK, then its second (1_1) with the finger on the tutorial gacha's banner (the only
	// one listed), whose tap ends it
	public static void GachaTutorial(GameStateManager a_manager)
	{
		GoHome(a_manager);
		UICamera.Tap(GameObject.Find("GasyaButton"));
		Tap(TutorialMessage(Def.TUTORIAL_INDEX.ADV_GASHA_1_0).gameObject, "ButtonPositive");
		TutorialMessage(Def.TUTORIAL_INDEX.ADV_GASHA_1_1);
		GameObject banner = GameObject.Find("MenuButton2");
		Assert.Equal(banner.transform.position.x, GameObject.Find("TutorialFinger").transform.position.x, 3);
		UICamera.Tap(banner);
		RunUntil(() => GameObject.Find("TutorialMessageDialog") == null);
		Assert.True(GameMain.Instance.mTutorialManager.IsGashaAdvTutorialCompleted());
	}

	// the open message of tutorial step a_index once it answers taps (the step before's may still be closing)
	public static TutorialMessageDialog TutorialMessage(Def.TUTORIAL_INDEX a_index)
	{
		TutorialMessageDialog message = null;
		RunUntil(() => GameMain.Instance.mTutorialManager.GetCurrentTutorial() == a_index
			&& (message = Array.Find(UnityEngine.Object.FindObjectsOfType<TutorialMessageDialog>(), (TutorialMessageDialog d) => !d.IsClosing())) != null && !message.GetBusy());
		return message;
	}

	// the adventure menu's notice, opened on entering home, closed with its close button once it answers
	public static void CloseAdvNotice()
	{
		WebViewMultiPageDialog notice = null;
		RunUntil(() => (notice = UnityEngine.Object.FindObjectOfType<WebViewMultiPageDialog>()) != null && !notice.IsBusy && Find(notice.gameObject, "CloseButton") != null);
		Tap(notice.gameObject, "CloseButton");
		RunUntil(() => notice == null);
	}

	// the adventure menu at its home screen, through the bottom bar's home button when elsewhere
	public static void GoHome(GameStateManager a_manager)
	{
		RunUntil(() => a_manager.mGameState is GameStateAdvMenuParent m && m.isLoadFinished() && !m.IsBusy());
		GameStateAdvMenuParent menu = (GameStateAdvMenuParent)a_manager.mGameState;
		if (menu.mState.GetStatus() != GameStateAdvMenuParent.STATE.HOME_MAIN)
		{
			UICamera.Tap(GameObject.Find("HomeButton"));
		}
		RunUntil(() => menu.mState.GetStatus() == GameStateAdvMenuParent.STATE.HOME_MAIN && !menu.IsBusy());
	}

	// a dialog of type T, named after it, under the UI anchor
	public static T Open<T>() where T : Component
	{
		return Util.CreateGameObject(typeof(T).Name, GameMain.Instance.mAnchor.gameObject).AddComponent<T>();
	}

	public static int FreePort()
	{
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	// the server stand-in on a free loopback port; the client's setting points at it
	public static GameServer StartServer(GameServer a_server)
	{
		a_server.Start(FreePort());
		Environment.SetEnvironmentVariable(Network.SERVER_URL_ENV, a_server.BaseUrl);
		return a_server;
	}

	// runs frames, with a short pause so the server's answers arrive, until a_done holds; fails after
	// a_frames and at least 30 seconds (a busy machine answers slower)
	public static void RunUntil(Func<bool> a_done, int a_frames = 5000)
	{
		System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
		for (int i = 0; (i < a_frames || watch.ElapsedMilliseconds < 30000) && !a_done(); i++)
		{
			EngineHost.RunFrame();
			Thread.Sleep(1);
		}
		Assert.True(a_done());
	}

	// a_dialog is open and in a_state (its own mState), e.g. its server step done: it answers taps
	public static bool Answers<T>(T a_dialog, object a_state) where T : DialogBase
	{
		object state = typeof(T).GetField("mState", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(a_dialog);
		return !a_dialog.GetBusy() && a_state.Equals(state.GetType().GetMethod("GetStatus").Invoke(state, null));
	}

	// the first active object of that name in a_parent's tree (a_parent included)
	public static GameObject Find(GameObject a_parent, string a_name)
	{
		return Find(a_parent, a_name, false);
	}

	// the same, inactive objects included
	public static GameObject FindAny(GameObject a_parent, string a_name)
	{
		return Find(a_parent, a_name, true);
	}

	private static GameObject Find(GameObject a_parent, string a_name, bool a_inactive)
	{
		foreach (Transform t in a_parent.GetComponentsInChildren<Transform>(a_inactive))
		{
			if (t.name == a_name)
			{
				return t.gameObject;
			}
		}
		return null;
	}

	public static string Text(GameObject a_parent, string a_name)
	{
		return Find(a_parent, a_name).GetComponent<UILabel>().text;
	}

	// a tap on the first active object of that name in a_parent's tree
	public static void Tap(GameObject a_parent, string a_name)
	{
		UICamera.Tap(Find(a_parent, a_name));
	}

	// a finger pressed on a_from, moved and lifted over a_to: what NGUI sends the two objects
	public static void Drag(GameObject a_from, GameObject a_to)
	{
		UICamera.Notify(a_from, "OnPress", true);
		Vector3 d = a_to.transform.localPosition - a_from.transform.localPosition;
		UICamera.Notify(a_from, "OnDrag", new Vector2(d.x, d.y));
		UICamera.Notify(a_to, "OnDrop", a_from);
		UICamera.Notify(a_from, "OnPress", false);
	}

	// a finger on the screen: the mouse goes down and up
	public static void TapScreen()
	{
		EngineHost.SetMouse(Vector3.zero, true);
		EngineHost.RunFrame();
		EngineHost.SetMouse(Vector3.zero, false);
		EngineHost.RunFrame();
	}
}
