/*
 * Sets up one course line on the map: Init works out its stage number and status, then either
 * rests the line locked on frame 0 or loops it from frame 60. A TO_UNLOCK reservation made before
 * Init keeps an opened line on the locked frame. UnlockCourse then plays the unlock, plays a sound
 * and waits for the animation's end marker.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EventLabyrinthCourseLine : MapLine
{
	/// <summary>
	/// Lock and unlock share frame 0, so the unlock plays from the frame the locked line rests on;
	/// frames from 60 onward form the idle loop.
	/// </summary>
	public const int FRAME_LOCK		= 0;
	public const int FRAME_UNLOCK	= 0;
	public const int FRAME_UNLOCK_LOOP	= 60;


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
	
	public override void Init(int _counter, string _name, JALTAROImage atlas, int a_mapIndex, float x, float y, Vector3 scale, float a_rad, string a_animeKey)
	{
		mMapIndex = a_mapIndex;
		
		AnimeKey        = a_animeKey;
		DefaultAnimeKey = a_animeKey;
		mAtlas = atlas;
		mScale = scale;
		
		_zrot = a_rad;
		
		// The name holds the route order as a number and is parsed with the invariant culture, so
		// the decimal point reads the same on every locale; a non-numeric name throws.
		float n = float.Parse(_name, System.Globalization.CultureInfo.InvariantCulture);
		
		float z = Def.MAP_LINE_Z;
		_pos = new Vector3(x, y, z);
		
		Player player = mGame.mPlayer;
		mSeries = player.Data.CurrentSeries;
		int stageNum = Def.GetStageNoByRouteOrder(n);
		StageNo = stageNum;
		name = "line_" + stageNum;

		Player.STAGE_STATUS status = Player.STAGE_STATUS.NOOPEN;
		mChangeParts = null;

		// In event mode the status comes from the labyrinth's course line table, and the line
		// stays NOOPEN when there is no event data; otherwise the player's own line status is
		// used.
		if (mGame.mEventMode)
		{
			PlayerEventData playerEventData;
			player.Data.GetMapData(mSeries, player.Data.CurrentEventID, out playerEventData);
			if( playerEventData != null )
			{
				status = playerEventData.LabyrinthData.CourseLineStatus[(short)stageNum];
			}
		}
		else
		{
			status = player.GetLineStatus(mSeries, stageNum);
		}

		// 今回画像を差し替えずにフレームを進めるよ
		int animFrame	= -1;

		bool pauseFrag = false;

		switch (status)
		{
		case Player.STAGE_STATUS.NOOPEN:
		case Player.STAGE_STATUS.LOCK:
			animFrame		= FRAME_LOCK;
			pauseFrag		= true;
			break;
		default:
			// ロック解除時の演出遅らせたい
			if (mLineChangeType == StatusChangeType.TO_UNLOCK)
			{
				animFrame		= FRAME_LOCK;
				pauseFrag		= true;
			}
			else
			{
				animFrame		= FRAME_UNLOCK_LOOP;
			}
			break;
		}
		
		// 差し替える
		PlayAnime(AnimeKey, false, false);
		
		// フレームを進める
		_sprite.AnimFrame = animFrame;
		_sprite.PlayAtStart = false;
		// アニメーションの終了時コールバックを設定
		if (pauseFrag)
		{
			_sprite.AnimationFinished = null;
			_sprite.Pause();
		}
		else
		{
			// When the run ends, playback jumps back to frame 60 and restarts, giving a loop.
			_sprite.AnimationFinished = (sprite) => {
				sprite.AnimFrame = FRAME_UNLOCK_LOOP;
				sprite.Play();
			};
			_sprite.Play();
		}

		// ロックアニメを再生させない
		IsLockTapAnime = false;
		// スタンプアニメを再生させない
		HasTapAnime = false;
		
		mFirstInitialized = true;
	}

	//ロック解錠演出
	public IEnumerator UnlockCourse()
	{
		SetStatusTypeReserved(StatusChangeType.NONE);

		_sprite.AnimFrame = FRAME_LOCK;
		_sprite.AnimationFinished = (sprite) => {	sprite.AnimFrame = FRAME_UNLOCK_LOOP; sprite.Play();	};
		_sprite.Play();

		mGame.PlaySe("SE_BINGO_BINGO_STAGE_EFFECT", -1);

		// The end is signalled by a CLEAR_FINISH user-data key on over_add; without that part the
		// coroutine returns right after starting playback.
		SsPart bingoLight = _sprite.GetPart( "over_add" );

		if( bingoLight == null )
		{
			yield break;
		}

		bool  animeFinished = false;
		SsPart.KeyframeCallback clearHandler = null;

		clearHandler = ( SsPart a_part , SsAttrValueInterface a_val ) =>
		{
			SsUserDataKeyValue userData;
			userData = a_val as SsUserDataKeyValue;
			
			if( userData.String.CompareTo( "CLEAR_FINISH" ) == 0 )
			{
				a_part.OnUserDataKey -= clearHandler;
				animeFinished = true;
			}
		};
		
		bingoLight.OnUserDataKey += clearHandler;

		// Waits for the key or for 10 seconds of real time.
		float _start = Time.realtimeSinceStartup;
		while( !animeFinished )
		{
			float timeSpan = Time.realtimeSinceStartup - _start;
			if( timeSpan > 10f ){
				animeFinished = true;
			}
			
			if( animeFinished )
			{
				break;
			}
			
			yield return null;
		}
	}

	public override void OnAnimationFinished(SsSprite sprite) {
		sprite.AnimFrame = FRAME_UNLOCK_LOOP;
		sprite.Play();
	}
}
