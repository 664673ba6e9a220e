/*
 * Sets up one map line from a status passed in by the caller. A LOCK line rests on frame 1 and a
 * CLEAR line on frame 0; an UNLOCK line plays from frame 1 in a loop. A TO_UNLOCK reservation set
 * before Init keeps an UNLOCK line paused until UnlockProcess plays it, and IsUnlockFinished lets
 * other code poll that process.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EventLabyrinthLine : MapLine
{
	public const int FRAME_LOCK		= 1;
	public const int FRAME_CLEAR	= 0;
	public const int FRAME_UNLOCK	= 1;

	public Player.STAGE_STATUS mStatus;

	public string mPngName = "null";

	public enum StatusChangeType
	{
		NONE = 0,
		TO_UNLOCK,
	}

	protected short mCourseID;
	private StatusChangeType mLineChangeType;

	public void SetCourseID(short a_courseID)
	{
		mCourseID = a_courseID;
	}

	public void SetStatusTypeReserved(StatusChangeType a_flg)
	{
		mLineChangeType = a_flg;
	}

	public void Init(string _name, JALTAROImage atlas, int a_mapIndex, float x, float y, Vector3 scale, float a_rad, string a_animeKey, Player.STAGE_STATUS a_status, string a_pngname, bool a_animePause)
	{
		mMapIndex = a_mapIndex;

		AnimeKey        = a_animeKey;
		DefaultAnimeKey = a_animeKey;
		mAtlas			= atlas;
		mScale			= scale;

		_zrot = a_rad;

		mPngName = a_pngname;

		float z = Def.MAP_LINE_Z;
		_pos = new Vector3(x, y, z);

		name = "line_" + _name;

		mChangeParts	= null;
		
		mStatus = a_status;

		int animFrame	= -1;

		// Statuses other than LOCK and CLEAR land on frame 1 either way, because the lock and
		// unlock frames are equal. The reservation only decides whether an UNLOCK line plays
		// below.
		switch (mStatus)
		{
		case Player.STAGE_STATUS.LOCK:
			animFrame = FRAME_LOCK;
			break;
		case Player.STAGE_STATUS.CLEAR:
			animFrame = FRAME_CLEAR;
			break;
		default:
			if (mLineChangeType == StatusChangeType.TO_UNLOCK)
			{
				animFrame = FRAME_LOCK;
			}
			else
			{
				animFrame = FRAME_UNLOCK;
			}
			break;
		}
		
		PlayAnime(AnimeKey, false, true);

		_sprite.AnimFrame = animFrame;
		_sprite.PlayAtStart = false;

		// アニメーションの終了時コールバックを設定
		if (mStatus	== Player.STAGE_STATUS.UNLOCK)
		{
			// Only UNLOCK lines keep the looping callback; a reserved unlock leaves them paused
			// until UnlockProcess starts playback.
			_sprite.AnimationFinished = OnAnimationFinished;

			if (mLineChangeType == StatusChangeType.TO_UNLOCK)
			{
				_sprite.Pause();
			}
			else
			{
				_sprite.Play();
			}
		}
		else
		{
			_sprite.AnimationFinished = null;
			_sprite.Pause();
		}

		// ロックアニメを再生させない
		IsLockTapAnime	= false;
		// スタンプアニメを再生させない
		HasTapAnime		= false;

		mFirstInitialized = true;
	}

	public override void OnAnimationFinished(SsSprite sprite)
	{
		// Replays from frame 1 only while the status is UNLOCK, so changing mStatus stops the loop
		// at the next finish.
		if (mStatus	== Player.STAGE_STATUS.UNLOCK)
		{
			sprite.AnimFrame = FRAME_UNLOCK;
			sprite.Play();
		}
	}

	public bool IsUnlockFinished
	{
		get;
		private set;
	}

	/// <summary>
	/// アンロック演出
	/// </summary>
	/// <returns></returns>
	public IEnumerator UnlockProcess()
	{
		SetStatusTypeReserved(StatusChangeType.NONE);

		IsUnlockFinished = false;

		// With no part named 00 there is no end marker to wait for, so the process reports
		// finished at once without playing.
		SsPart part = _sprite.GetPart( "00" );
		
		if( part == null )
		{
			IsUnlockFinished = true;
			yield break;
		}
		
		SsPart.KeyframeCallback handler = null;
		
		handler = ( SsPart a_part , SsAttrValueInterface a_val ) =>
		{
			SsUserDataKeyValue userData;
			userData = a_val as SsUserDataKeyValue;
			
			if( userData.String.CompareTo( "CLEAR_FINISH" ) == 0 )
			{
				a_part.OnUserDataKey -= handler;
				IsUnlockFinished     = true;
			}
		};
		
		part.OnUserDataKey += handler;
		
		_sprite.AnimFrame = FRAME_UNLOCK;
		_sprite.AnimationFinished = OnAnimationFinished;
		_sprite.Play();

		// Finishes on the CLEAR_FINISH key or after 3 seconds of real time, and removes the
		// handler in both cases.
		float _start = Time.realtimeSinceStartup;
		while ( !IsUnlockFinished )
		{
			float timeSpan = Time.realtimeSinceStartup;
			if( timeSpan - _start > 3f ){
				part.OnUserDataKey -= handler;
				IsUnlockFinished     = true;
			}

			yield return null;
		}
	}
}
