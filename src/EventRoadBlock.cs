/*
 * Road block that starts on the "<key>_LOCK" animation. On unlock it plays "<key>_UNLOCK" and
 * starts disappearing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	EventRoadBlock.cs
	@brief	イベントマップのロードブロック(鍵のアクセサリで開く)。ロック中・解除のアニメを持つ
*/
//------------------------------------------------------------------------------
public class EventRoadBlock : MapRoadBlock
{
	public override void Init(int _counter, string _name, SMRoadBlockSetting a_data, JALTAROImage atlas, float x, float y,
		Vector3 scale, bool a_isUnlocked, float a_angle, string a_animeKey)
	{
		mData = a_data;
		mIsUnlocked = a_isUnlocked;
		// Each Init starts with an empty parts map.
		mChangeParts = new Dictionary<string, string>();
		Init(_counter, a_animeKey + "_LOCK", atlas, x, y, Def.MAP_BUTTON_Z, scale);
		// The bare key is kept apart from the playing one so that UnlockAnime can add the _UNLOCK
		// suffix to it.
		DefaultAnimeKey = a_animeKey;
		_zrot = a_angle;
		HasTapAnime = false;
	}

	/// <summary>
	/// 解除のアニメを再生する。終わると消える
	/// </summary>
	public override void UnlockAnime()
	{
		mIsUnlocked = true;
		mIsUnlockAnimeFinished = false;
		AnimeKey = DefaultAnimeKey + "_UNLOCK";
		PlayAnime(AnimeKey, false, true);
		StartDisappear();
	}
}
