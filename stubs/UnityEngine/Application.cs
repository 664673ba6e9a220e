// Stand-in for the Unity engine: Application. Written from the game's callers; the app's folders (set by the host with
// EngineHost.SetFolders), platform, network state, log event and Quit.
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		static string sDataPath, sPersistentDataPath, sTemporaryCachePath, sStreamingAssetsPath;

		public static string dataPath { get { Defaults(); return sDataPath; } }
		public static string persistentDataPath { get { Defaults(); return sPersistentDataPath; } }
		public static string temporaryCachePath { get { Defaults(); return sTemporaryCachePath; } }
		public static string streamingAssetsPath { get { Defaults(); return sStreamingAssetsPath; } }

		// Runs as the Android build of the game.
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		// Raised for every Debug.Log* line.
		public static event LogCallback logMessageReceived;
		public static void Quit() { Debug.Log("Application.Quit"); }

		// No browser here: the URL is logged.
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

		internal static void RaiseLog(string condition, string stackTrace, LogType type)
		{
			LogCallback cb = logMessageReceived;
			if (cb != null) cb(condition, stackTrace, type);
		}

		internal static void SetFolders(string dataPath, string persistentDataPath, string temporaryCachePath, string streamingAssetsPath)
		{
			sDataPath = Create(dataPath);
			sPersistentDataPath = Create(persistentDataPath);
			sTemporaryCachePath = Create(temporaryCachePath);
			sStreamingAssetsPath = Create(streamingAssetsPath);
		}

		static string Create(string path)
		{
			path = Path.GetFullPath(path);
			Directory.CreateDirectory(path);
			return path;
		}

		// Folders under the system temp folder when the host set none.
		static void Defaults()
		{
			if (sDataPath != null) return;
			string b = Path.Combine(Path.GetTempPath(), "engine-standin");
			SetFolders(Path.Combine(b, "Data"), Path.Combine(b, "Persistent"), Path.Combine(b, "Cache"), Path.Combine(b, "StreamingAssets"));
		}
	}
}
