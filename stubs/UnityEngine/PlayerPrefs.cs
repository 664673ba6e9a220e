// Stand-in for the Unity engine: PlayerPrefs. Written from the game's callers; key/value settings kept in
// persistentDataPath/PlayerPrefs.txt (written on every change).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		// key -> "i:", "f:" or "s:" followed by the value
		static Dictionary<string, string> sValues;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, string> Values
		{
			get
			{
				if (sValues != null) return sValues;
				sValues = new Dictionary<string, string>();
				if (File.Exists(FilePath))
				{
					foreach (string line in File.ReadAllLines(FilePath))
					{
						int tab = line.IndexOf('\t');
						if (tab <= 0) continue;
						sValues[Decode(line.Substring(0, tab))] = Decode(line.Substring(tab + 1));
					}
				}
				return sValues;
			}
		}

		static string Encode(string s) { return Convert.ToBase64String(Encoding.UTF8.GetBytes(s)); }
		static string Decode(string s) { return Encoding.UTF8.GetString(Convert.FromBase64String(s)); }

		// Forgets the loaded values, when the folders change.
		internal static void Forget() { sValues = null; }

		static void Set(string key, string typed)
		{
			Values[key] = typed;
			Save();
		}
		static string Get(string key, char type)
		{
			string v;
			if (!Values.TryGetValue(key, out v) || v.Length < 2 || v[0] != type) return null;
			return v.Substring(2);
		}

		/// <summary>
		/// Only int and string values can be set and read here, though the stored format has an
		/// "f:" tag; Unity's PlayerPrefs also has SetFloat, GetFloat, HasKey and DeleteAll.
		/// </summary>
		public static void SetInt(string key, int value) { Set(key, "i:" + value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, "s:" + (value ?? "")); }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			string v = Get(key, 'i');
			int r;
			return v != null && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out r) ? r : defaultValue;
		}
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, 's') ?? defaultValue; }

		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }

		public static void Save()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, string> kv in Values) sb.Append(Encode(kv.Key)).Append('\t').Append(Encode(kv.Value)).Append('\n');
			string tmp = FilePath + ".tmp";
			File.WriteAllText(tmp, sb.ToString());
			File.Move(tmp, FilePath, true);
		}
	}
}
