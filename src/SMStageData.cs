/*
 * Loads stage data as a coroutine from JSON text assets under Resources. A segment-specific path
 * is tried before the plain one, parsed results are cached by path, and the result comes back
 * through a callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	SMStageData.cs
	@brief	ステージデータの読み込み。Resources の "Stages/{シリーズ}_{イベント}_{ステージ}" の JSON を
			SMStageDataImpl にする。ユーザーの区分付き("..._{区分}")があればそちらを読む。読んだものは覚えておく
*/
//------------------------------------------------------------------------------
public class SMStageData
{
	//--- 読み込みの結果 ---
	public class EventArgs
	{
		public ISMStageData StageData;

		public EventArgs(ISMStageData a_data)
		{
			StageData = a_data;
		}
	}

	// 読み終えた時に呼ぶ。読めなかった時は a_e が null
	public delegate void OnLoaded(int a_stage, EventArgs a_e);

	// 読んだステージ(パスで引く)
	private static Dictionary<string, ISMStageData> mCache = new Dictionary<string, ISMStageData>();

	public static void ClearCache()
	{
		// Clears only the shared cache, not any cache a caller passed in.
		mCache.Clear();
	}

	//------------------------------------------------------------------------------
	/**
		@brief	ステージを読んで a_callback を呼ぶ。a_cache は使う覚え(null は共通の覚え)
	*/
	//------------------------------------------------------------------------------
	public static IEnumerator CreateAsync(Def.SERIES a_series, int a_eventID, int a_stage, string a_segment, OnLoaded a_callback, Dictionary<string, ISMStageData> a_cache)
	{
		Dictionary<string, ISMStageData> cache = a_cache != null ? a_cache : mCache;
		// For example, series value 2, event 0, stage 105 and segment "A" try "Stages/2_0_105_A"
		// first and then "Stages/2_0_105".
		string path = "Stages/" + (int)a_series + "_" + a_eventID + "_" + a_stage;
		List<string> paths = new List<string>();
		if (!string.IsNullOrEmpty(a_segment))
		{
			paths.Add(path + "_" + a_segment);
		}
		paths.Add(path);
		// Waits one frame before any loading.
		yield return null;
		foreach (string p in paths)
		{
			ISMStageData data;
			// A cache hit skips both Resources and parsing.
			if (!cache.TryGetValue(p, out data))
			{
				TextAsset text = Resources.Load<TextAsset>(p);
				if (text == null)
				{
					continue;
				}
				SMStageDataImpl impl = new SMStageDataImpl();
				try
				{
					impl.LoadFromJson(text.text, impl.FormatVersion);
				}
				catch (System.Exception)
				{
					// A broken file is passed over like a missing one.
					continue;
				}
				data = impl;
				// Only parsed data is cached, so a missing or broken path is tried again on the
				// next call.
				cache[p] = data;
			}
			if (a_callback != null)
			{
				a_callback(a_stage, new EventArgs(data));
			}
			// Stops at the first path that yields data, so the callback runs once.
			yield break;
		}
		if (a_callback != null)
		{
			// Reached only when every path is missing or fails to parse.
			a_callback(a_stage, null);
		}
	}
}
