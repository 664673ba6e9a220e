// The start: a console host that does the engine's part and no more.
// It sets the folders, creates the scene's root objects, runs frames and reads plain commands
// from standard input in place of the touch screen and the display:
//   wait N    run N frames
//   tap PATH  a touch on the named object (its NGUI click handlers run)
//   tree      print the active objects with their label texts and sprite names
//   quit
// With no input it runs a fixed number of frames and exits.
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
		CreateScene();
		if (Console.IsInputRedirected && Console.In.Peek() < 0)
		{
			EngineHost.RunFrames(DEFAULT_FRAMES);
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
				EngineHost.RunFrames(parts.Length > 1 ? int.Parse(parts[1]) : 1);
				break;
			case "tap":
				Tap(parts.Length > 1 ? parts[1] : string.Empty);
				break;
			case "tree":
				Console.Write(Tree());
				break;
			case "quit":
				return 0;
			default:
				Console.WriteLine("unknown command: " + parts[0]);
				break;
			}
		}
		return 0;
	}

	// what the missing scene would hold: the root objects of the game
	static void CreateScene()
	{
	}

	static void Tap(string path)
	{
		GameObject go = GameObject.Find(path);
		if (go == null || !go.activeInHierarchy)
		{
			Console.WriteLine("tap: no active object " + path);
			return;
		}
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
