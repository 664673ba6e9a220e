/*
 * Loads character-image atlases by number and counts references to each one. The asset key is
 * built by formatting the number into the key format given to the constructor. Callers start a
 * load with LoadRequest, take a reference with GetNewImageRef once loaded, and give it back with
 * DecImageRef. CheckRefAndUnload then frees every atlas whose count is zero.
 */
using System.Collections.Generic;

//------------------------------------------------------------------------------
/**
	@file	AdvCharaAtlasManager.cs
	@brief	キャラクター画像のアトラスを AtlasIdx ごとに読み、参照数を数える。
			参照が無くなったものは CheckRefAndUnload で解放する
*/
//------------------------------------------------------------------------------
public class AdvCharaAtlasManager
{
	// 画像のキー(AtlasIdx を入れる書式)
	private string mKeyFormat;
	// AtlasIdx ごとの参照数
	private Dictionary<int, int> mRefCount = new Dictionary<int, int>();

	public AdvCharaAtlasManager(string a_keyFormat)
	{
		mKeyFormat = a_keyFormat;
	}

	private string GetKey(int a_atlasIdx)
	{
		return string.Format(mKeyFormat, a_atlasIdx);
	}

	/// <summary>
	/// 読み込みを始める。LoadState が DONE になってから GetNewImageRef で使う
	/// </summary>
	public ResourceInstance LoadRequest(int a_atlasIdx)
	{
		if (!mRefCount.ContainsKey(a_atlasIdx))
		{
			// Registering the atlas with a count of 0 means a request that never takes a reference
			// is still unloaded by the next CheckRefAndUnload.
			mRefCount[a_atlasIdx] = 0;
		}
		return ResourceManager.LoadImageAsync(GetKey(a_atlasIdx));
	}

	/// <summary>
	/// 参照を1つ増やしてアトラスを返す
	/// </summary>
	public JALTAROImage GetNewImageRef(int a_atlasIdx)
	{
		int count;
		// TryGetValue leaves count at 0 for an unknown number, so taking a reference also works
		// without an earlier LoadRequest.
		mRefCount.TryGetValue(a_atlasIdx, out count);
		mRefCount[a_atlasIdx] = count + 1;
		return ResourceManager.LoadImage(GetKey(a_atlasIdx)).Image;
	}

	/// <summary>
	/// 参照を1つ減らす(0 より下にはしない)
	/// </summary>
	public void DecImageRef(int a_atlasIdx)
	{
		int count;
		if (mRefCount.TryGetValue(a_atlasIdx, out count) && count > 0)
		{
			mRefCount[a_atlasIdx] = count - 1;
		}
	}

	/// <summary>
	/// 参照が 0 のアトラスを解放する
	/// </summary>
	public void CheckRefAndUnload()
	{
		// Keys are gathered first and removed in a second loop, because removing entries from a
		// Dictionary while enumerating it throws.
		List<int> unused = new List<int>();
		foreach (KeyValuePair<int, int> kv in mRefCount)
		{
			if (kv.Value <= 0)
			{
				unused.Add(kv.Key);
			}
		}
		foreach (int idx in unused)
		{
			ResourceManager.UnloadImage(GetKey(idx));
			mRefCount.Remove(idx);
		}
	}
}
