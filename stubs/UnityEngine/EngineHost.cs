// Stand-in for the Unity engine: the host's handle on it. Written for the console start (example/) and the tests;
// sets the folders, runs frames and feeds input, doing what the engine's player loop does.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class EngineHost
	{
		static string sResourcesFolder;

		// Creates the folders and makes them Application's dataPath, persistentDataPath, temporaryCachePath and streamingAssetsPath.
		public static void SetFolders(string dataPath, string persistentDataPath, string temporaryCachePath, string streamingAssetsPath)
		{
			Application.SetFolders(dataPath, persistentDataPath, temporaryCachePath, streamingAssetsPath);
			PlayerPrefs.Forget();
		}

		// Where Resources.Load reads from; dataPath/Resources unless set.
		public static string ResourcesFolder
		{
			get { return sResourcesFolder ?? System.IO.Path.Combine(Application.dataPath, "Resources"); }
			set { sResourcesFolder = value; }
		}

		// Seconds per frame.
		public static float FrameTime { get; set; } = 1f / 60f;

		// One frame: advance Time, Awake/Start pending, Update, coroutines, LateUpdate, end-of-frame coroutines, then destroy what Destroy() marked.
		public static void RunFrame()
		{
			Time.Advance(FrameTime);
			Input.BeginFrame();
			EngineScene.RunStart();
			EngineScene.RunMessage("Update");
			CoroutineRunner.RunFrame();
			EngineScene.RunMessage("LateUpdate");
			GUI.BeginFrame();
			EngineScene.RunMessage("OnGUI");
			CoroutineRunner.RunEndOfFrame();
			EngineScene.RunPendingDestroy();
		}

		public static void RunFrames(int n)
		{
			for (int i = 0; i < n; i++) RunFrame();
		}

		// The app quits: every behaviour gets OnApplicationQuit (the host calls it as it stops).
		public static void Quit()
		{
			EngineScene.RunMessage("OnApplicationQuit");
		}

		// Destroys every object at once, clears coroutines, resets Time and input (for tests).
		public static void Reset()
		{
			EngineScene.Reset();
			Time.Reset();
			Input.Reset();
		}

		// Root objects that exist, in creation order.
		public static List<GameObject> RootObjects() { return EngineScene.RootObjects(); }

		// Fed into Input from the next frame on.
		public static void SetMouse(Vector3 position, bool pressed) { Input.SetMouse(position, pressed); }

		// Input.GetKeyDown(key) is true during the next frame only.
		public static void PressKey(KeyCode key) { Input.PressKey(key); }
	}
}
