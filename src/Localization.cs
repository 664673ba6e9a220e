/*
 * Maps keys to display strings through a static table that Get loads on first use. Load always
 * replaces the table.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	Localization.cs
	@brief	表示文字列の表。Resources の "Localization" (1行に キー<TAB>文字列) から読む。
			表にないキーはキーをそのまま返す。文字列中の \n は改行になる。
*/
//------------------------------------------------------------------------------
public class Localization
{
	public const string TABLE_NAME = "Localization";

	private static Dictionary<string, string> mTable;

	public static string Get(string key)
	{
		if (string.IsNullOrEmpty(key))
		{
			return key;
		}
		if (mTable == null)
		{
			Load();
		}
		string text;
		if (mTable.TryGetValue(key, out text))
		{
			return text;
		}
		return key;
	}

	// 表を読み直す(表示先のフォルダが変わった時など)
	public static void Load()
	{
		mTable = new Dictionary<string, string>();
		TextAsset asset = Resources.Load<TextAsset>(TABLE_NAME);
		if (asset == null)
		{
			// With no asset the table stays empty, so every Get returns its key and does not try
			// to load again.
			return;
		}
		using (StringReader reader = new StringReader(asset.text))
		{
			string line;
			while ((line = reader.ReadLine()) != null)
			{
				if (line.Length == 0 || line[0] == '#')
				{
					continue;
				}
				int tab = line.IndexOf('\t');
				// A tab at index 0 means an empty key, and -1 means no tab; both lines are
				// skipped.
				if (tab <= 0)
				{
					continue;
				}
				// A later line with the same key overwrites an earlier one.
				mTable[line.Substring(0, tab)] = line.Substring(tab + 1).Replace("\\n", "\n");
			}
		}
	}
}
