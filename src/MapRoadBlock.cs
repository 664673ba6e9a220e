/*
 * Shows a road block on the map. Init shows the "_UNLOCKED" animation if the block is already
 * cleared, and otherwise shows the base key with a tap animation. Pushed reports only while
 * locked. UnlockAnime marks the block unlocked at once, switches it to the looping cleared
 * animation, and plays a one-shot "_UNLOCK" animation on top. IsUnlockAnimeFinished stays false
 * until that one-shot ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	MapRoadBlock.cs
	@brief	マップ上のロードブロック。解除済みは解除後のアニメ、未解除はタップで呼び出し元へ伝える
*/
//------------------------------------------------------------------------------
public class MapRoadBlock : MapTapEntity
{
	public delegate void OnPushed(MapRoadBlock a_roadBlock);

	protected OnPushed mPushedCallback;
	public SMRoadBlockSetting mData;
	protected bool mIsUnlocked;
	/// <summary>
	/// Starts true, so a block created already unlocked never waits on an animation.
	/// </summary>
	protected bool mIsUnlockAnimeFinished = true;

	public bool IsUnlocked
	{
		get { return mIsUnlocked; }
	}

	public bool IsUnlockAnimeFinished
	{
		get { return mIsUnlockAnimeFinished; }
	}

	public virtual void Init(int _counter, string _name, SMRoadBlockSetting a_data, JALTAROImage atlas, float x, float y,
		Vector3 scale, bool a_isUnlocked, float a_angle, string a_animeKey)
	{
		mData = a_data;
		mIsUnlocked = a_isUnlocked;
		mChangeParts = new Dictionary<string, string>();
		string anime = a_isUnlocked ? a_animeKey + "_UNLOCKED" : a_animeKey;
		Init(_counter, anime, atlas, x, y, Def.MAP_BUTTON_Z, scale);
		DefaultAnimeKey = a_animeKey;
		// The rotation is applied after the base Init has set the entity up.
		_zrot = a_angle;
		HasTapAnime = !a_isUnlocked;
	}

	public void SetPushedCallback(OnPushed a_callback)
	{
		mPushedCallback = a_callback;
	}

	public void SetDebugInfo(SMRoadBlockSetting a_data)
	{
	}

	/// <summary>
	/// タップされた。未解除なら呼び出し元へ伝える
	/// </summary>
	public override void Pushed()
	{
		if (mIsUnlocked || mPushedCallback == null)
		{
			return;
		}
		mPushedCallback(this);
	}

	/// <summary>
	/// 解除のアニメを再生し、終われば解除後の表示にする
	/// </summary>
	public virtual void UnlockAnime()
	{
		// Marking the block unlocked first makes taps during the animation do nothing.
		mIsUnlocked = true;
		HasTapAnime = false;
		mIsUnlockAnimeFinished = false;
		// The one-shot is a child of this object, and its end callback is the only thing that sets
		// the finished flag back to true.
		Util.CreateOneShotAnime("RBUnlock", DefaultAnimeKey + "_UNLOCK", gameObject, Vector3.zero, Vector3.one, 0.0f, 0.0f, true, OnUnlockAnimationFinished);
		AnimeKey = DefaultAnimeKey + "_UNLOCKED";
		PlayAnime(AnimeKey, true, true);
	}

	public void OnUnlockAnimationFinished(SsSprite sprite)
	{
		mIsUnlockAnimeFinished = true;
	}
}
