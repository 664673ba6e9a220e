// Stand-in for the Unity engine: Debug. Written from the game's callers; log lines go to standard output and to
// Application.logMessageReceived.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		/// <summary>
		/// Always true here; in Unity, true only in the editor and development builds.
		/// </summary>
		public static bool isDebugBuild { get { return true; } }

		public static void Log(object message) { Write(LogType.Log, message); }
		/// <summary>
		/// The context is ignored; Unity links the entry to it.
		/// </summary>
		public static void Log(object message, Object context) { Write(LogType.Log, message); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message); }
		public static void LogException(Exception exception)
		{
			string text = exception.GetType().Name + ": " + exception.Message;
			Console.Out.WriteLine("Exception: " + exception);
			Application.RaiseLog(text, exception.StackTrace ?? "", LogType.Exception);
		}

		static void Write(LogType type, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			string prefix = type == LogType.Error ? "Error: " : type == LogType.Warning ? "Warning: " : "";
			Console.Out.WriteLine(prefix + text);
			Application.RaiseLog(text, "", type);
		}
	}
}
