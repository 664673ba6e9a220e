// Stand-in for the Unity engine: SystemInfo. Written from the game's callers; a device id kept in a file under persistentDataPath.
using System;
using System.IO;

namespace UnityEngine
{
	public static class SystemInfo
	{
		// Made once and kept in persistentDataPath/device_id.txt.
		public static string deviceUniqueIdentifier
		{
			get
			{
				string file = Path.Combine(Application.persistentDataPath, "device_id.txt");
				if (File.Exists(file))
				{
					string id = File.ReadAllText(file).Trim();
					if (id.Length > 0) return id;
				}
				string made = Guid.NewGuid().ToString("N");
				File.WriteAllText(file, made);
				return made;
			}
		}
	}
}
