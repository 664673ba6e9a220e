// The start: a console host that does the engine's part and no more.
// It sets the folders, creates the scene's root objects, runs frames and reads plain commands
// from standard input in place of the touch screen and the display:
//   wait N    run N frames
//   tap PATH  a touch on the named object (its NGUI click handlers run)
//   tree      print the active objects with their label texts and sprite names
//   quit
// With no input it runs a fixed number of frames, prints the tree and exits.
using System;
using System.IO;
using System.Text;
using UnityEngine;

public static class Program
{
	const int DEFAULT_FRAMES = 600;

	public static int Main(string[] args)
	{
		string baseDir = AppContext.BaseDirectory;
		string home = Path.Combine(Path.GetTempPath(), "game-example");
		EngineHost.SetFolders(Path.Combine(baseDir, "Data"), Path.Combine(home, "persistent"), Path.Combine(home, "cache"), Path.Combine(baseDir, "Data"));
		EngineHost.ResourcesFolder = Path.Combine(baseDir, "Data", "Resources");
		CreateScene(home);
		if (Console.IsInputRedirected && Console.In.Peek() < 0)
		{
			Frames(DEFAULT_FRAMES);
			Console.Write(Tree());
			EngineHost.Quit();
			return 0;
		}
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0) continue;
			string[] parts = line.Split(new char[] { ' ' }, 2);
			switch (parts[0])
			{
			case "wait":
				Frames(parts.Length > 1 ? int.Parse(parts[1]) : 1);
				break;
			case "tap":
				Tap(parts.Length > 1 ? parts[1] : string.Empty);
				break;
			case "tree":
				Console.Write(Tree());
				break;
			case "quit":
				EngineHost.Quit();
				return 0;
			default:
				Console.WriteLine("unknown command: " + parts[0]);
				break;
			}
		}
		EngineHost.Quit();
		return 0;
	}

	// what the missing scene would hold: the root objects of the game
	static void CreateScene(string home)
	{
		// the game-server stand-in on loopback, keeping its users beside the saves; the client reads
		// its base URL from the setting
		GameServer server = new GameServer();
		server.SaveFile = Path.Combine(home, "server-users.json");
		server.Start(FreePort());
		Environment.SetEnvironmentVariable(Network.SERVER_URL_ENV, server.BaseUrl);

		// the UI root, its camera and the anchor the screens and dialogs go under
		GameObject root = new GameObject("UI Root");
		root.AddComponent<UIRoot>();
		GameObject camera = new GameObject("Camera");
		camera.transform.parent = root.transform;
		Camera cam = camera.AddComponent<Camera>();
		camera.AddComponent<UICamera>();
		GameObject anchor = new GameObject("Anchor");
		anchor.transform.parent = camera.transform;
		anchor.AddComponent<UIAnchor>().uiCamera = cam;

		// the object holding GameMain and GameStateManager
		GameObject game = new GameObject("GameStateManager");
		game.AddComponent<GameMain>();
		game.AddComponent<GameStateManager>();
		// the one icon fetcher of the scene (FBUserManager and GameFriendManager find it by FBIconManager.Instance)
		game.AddComponent<FBIconManager>();
	}

	// frames with a short real pause each, so the game server's answers (real HTTP) arrive
	// in about the frames they would on a device
	static void Frames(int n)
	{
		for (int i = 0; i < n; i++)
		{
			EngineHost.RunFrame();
			System.Threading.Thread.Sleep(2);
		}
	}

	static int FreePort()
	{
		System.Net.Sockets.TcpListener l = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		l.Start();
		int port = ((System.Net.IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	// a finger on the screen: the mouse goes down and up (what Input reports), and the touched
	// object gets its NGUI events
	static void Tap(string path)
	{
		GameObject go = GameObject.Find(path);
		if (go == null || !go.activeInHierarchy)
		{
			Console.WriteLine("tap: no active object " + path);
			return;
		}
		EngineHost.SetMouse(Vector3.zero, true);
		EngineHost.RunFrame();
		EngineHost.SetMouse(Vector3.zero, false);
		UICamera.Tap(go);
		EngineHost.RunFrame();
	}

	static string Tree()
	{
		StringBuilder sb = new StringBuilder();
		foreach (GameObject go in EngineHost.RootObjects())
		{
			if (go != null && go.activeSelf) Dump(go.transform, 0, sb);
		}
		return sb.ToString();
	}

	static void Dump(Transform t, int depth, StringBuilder sb)
	{
		sb.Append(' ', depth * 2).Append(t.name);
		UILabel label = t.GetComponent<UILabel>();
		if (label != null) sb.Append(" label=\"").Append(label.text).Append('"');
		UISprite sprite = t.GetComponent<UISprite>();
		if (sprite != null) sb.Append(" sprite=").Append(sprite.spriteName);
		if (t.GetComponent<Collider>() != null) sb.Append(" [tap]");
		sb.Append('\n');
		for (int i = 0; i < t.childCount; i++)
		{
			Transform c = t.GetChild(i);
			if (c.gameObject.activeSelf) Dump(c, depth + 1, sb);
		}
	}
}
