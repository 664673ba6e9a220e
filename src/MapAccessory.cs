/*
 * Shows an accessory reward on the map. Init chooses the lock animation or the after-tap animation
 * from the unlocked flag and hands off to the base Init. Pushed reports only while locked, and
 * Unlock switches to the received look, after which further taps do nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	MapAccessory.cs
	@brief	マップ上のアクセサリ(タップで受け取る報酬)。受け取り済みはタップ後のアニメで表示する
*/
//------------------------------------------------------------------------------
public class MapAccessory : MapTapEntity
{
	public delegate void OnPushed(MapAccessory a_accessory);

	protected OnPushed mPushedCallback;
	public AccessoryData mData;
	protected bool mIsUnlocked;

	public bool IsUnlocked
	{
		get { return mIsUnlocked; }
	}

	public virtual void Init(int _counter, string _name, AccessoryData a_data, JALTAROImage atlas, float x, float y,
		Vector3 scale, bool a_isUnlocked, int a_mapIndex, Def.SERIES a_series, string a_animeKey)
	{
		mData = a_data;
		mIsUnlocked = a_isUnlocked;
		// 受け取り済みはタップ後、未取得はロックのアニメ
		string anime = a_isUnlocked ? a_animeKey + "_TAP" : a_animeKey + "_LOCK";
		mChangeParts = new Dictionary<string, string>();
		// An empty name leaves the "change000" part as the animation defines it.
		if (!string.IsNullOrEmpty(_name))
		{
			mChangeParts["change000"] = _name;
		}
		Init(_counter, anime, atlas, x, y, Def.MAP_BUTTON_Z, scale);
		DefaultAnimeKey = a_animeKey;
		HasTapAnime = !a_isUnlocked;
	}

	public void SetPushedCallback(OnPushed a_callback)
	{
		mPushedCallback = a_callback;
	}

	public void SetDebugInfo(AccessoryData a_data)
	{
	}

	/// <summary>
	/// タップされた。未取得なら呼び出し元へ伝える
	/// </summary>
	public override void Pushed()
	{
		// After Unlock, taps stop reaching the callback, so this object cannot report the same
		// reward twice.
		if (mIsUnlocked || mPushedCallback == null)
		{
			return;
		}
		mPushedCallback(this);
	}

	/// <summary>
	/// 受け取った後の表示にする
	/// </summary>
	public void Unlock()
	{
		mIsUnlocked = true;
		HasTapAnime = false;
		AnimeKey = DefaultAnimeKey + "_TAP";
		PlayAnime(AnimeKey, true, true);
	}
}
