/*
 * Course button for the labyrinth map: Init sets the button's state and picks the animation frame
 * from the stage status, and two coroutines change it later. LOCK and NOOPEN stay paused on the
 * first frame. Other states restart at FRAME_UNLOCK_LOOP each time the animation ends, so they
 * loop. The speech bubble is made only for LOCK, either when the flag was set before Init or later
 * through OpenFukidashi, and UnlockCourse removes it.
 */
using System.Collections;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	EventLabyrinthCourseButton.cs
	@brief	ラビリンスのコースを選ぶマップのコースのボタン。ロック・解放・クリアを
			アニメのフレームで出し、次に開くコースには吹き出しを出す
*/
//------------------------------------------------------------------------------
public class EventLabyrinthCourseButton : MapStageButton
{
	public const int FRAME_LOCK			= 0;
	public const int FRAME_UNLOCK		= 0;
	public const int FRAME_UNLOCK_LOOP	= 60;

	/**	吹き出しのアニメ	*/
	public const string FukidashiAnimationName = "LABYRINTH_COURSE_FUKIDASHI";

	protected short mCourseID;
	/**	ロック中に吹き出しを出すか(次に開くコース)	*/
	private bool mFukidashiDisplayFlg;
	private OneShotAnime mFukidashi;

	public short CourseID
	{
		get { return mCourseID; }
	}

	public void SetCourseID(short a_courseID)
	{
		mCourseID = a_courseID;
	}

	public void SetFukidashiDisplayFlg(bool a_flg)
	{
		mFukidashiDisplayFlg = a_flg;
	}

	/// <summary>
	/// ボタンを作る。アニメは差し替えず、ロックは先頭のフレームで止め、解放・クリアはループのフレームで回す
	/// </summary>
	public override void Init(Vector3 pos, float scale, int stageNo, byte starNum, Player.STAGE_STATUS mode,
		JALTAROImage atlas, string a_animeKey, bool a_partnerZ = false, int displayNo = -1)
	{
		mUseColliderReciprocal = true;
		mAtlas = atlas;
		mBaseScale = scale;
		mStageNo = stageNo;
		mStarNum = starNum;
		mHasItem = a_partnerZ;
		mMode = mode;
		DefaultAnimeKey = a_animeKey;
		AnimeKey = a_animeKey;
		DisplayNumber = displayNo;
		mColliderCenter = new Vector3(0f, 60f, 0f);
		mColliderSize = 120;

		ChangeAnime(a_animeKey, null, true, 1);
		_sprite.transform.localScale = new Vector3(mBaseScale, mBaseScale, 1.0f);
		_sprite.transform.localPosition = pos;
		_sprite.PlayAtStart = false;
		if (mMode == Player.STAGE_STATUS.LOCK || mMode == Player.STAGE_STATUS.NOOPEN)
		{
			_sprite.AnimFrame = FRAME_LOCK;
			_sprite.AnimationFinished = null;
			_sprite.Pause();
		}
		else
		{
			_sprite.AnimFrame = FRAME_UNLOCK_LOOP;
			_sprite.AnimationFinished = (sprite) => {
				sprite.AnimFrame = FRAME_UNLOCK_LOOP;
				sprite.Play();
			};
			_sprite.Play();
		}

		if (mFukidashiDisplayFlg && mMode == Player.STAGE_STATUS.LOCK)
		{
			CreateFukidashi();
		}

		mBoxCollider.center = mColliderCenter;
		mBoxCollider.size = new Vector3(mColliderSize, mColliderSize, 0.0f);
		// Button events are added on the first Init only, so calling Init again does not register
		// them twice.
		if (!mFirstInitialized)
		{
			AddButtonEvents();
		}
		mFirstInitialized = true;
	}

	// 吹き出しを作る(ボタンの上)
	private void CreateFukidashi()
	{
		// At most one bubble exists; later calls keep the first one.
		if (mFukidashi != null)
		{
			return;
		}
		// The bubble sits 120 above the sprite and 1 nearer on Z, so it draws in front of the
		// button.
		mFukidashi = Util.CreateOneShotAnime("Fukidashi", FukidashiAnimationName, gameObject,
			_sprite.transform.localPosition + new Vector3(0f, 120f, -1f), Vector3.one, 0f, 0f, false, sprite => {});
	}

	/// <summary>
	/// 吹き出しを出す(コースが開いた後、次のロック中のコースに)
	/// </summary>
	public IEnumerator OpenFukidashi()
	{
		mFukidashiDisplayFlg = true;
		CreateFukidashi();
		// Finishes in one step; nothing waits for the bubble animation.
		yield break;
	}

	/// <summary>
	/// コースの解放演出。解放のフレームから流し、終わったらループへ(3 秒で打ち切る)
	/// </summary>
	public IEnumerator UnlockCourse()
	{
		mMode = Player.STAGE_STATUS.UNLOCK;
		if (mFukidashi != null)
		{
			Destroy(mFukidashi.gameObject);
			mFukidashi = null;
		}
		bool isAnimeFinished = false;
		_sprite.AnimFrame = FRAME_UNLOCK;
		_sprite.AnimationFinished = (sprite) => {
			sprite.AnimFrame = FRAME_UNLOCK_LOOP;
			sprite.Play();
			isAnimeFinished = true;
		};
		_sprite.Play();

		// Real time is used so the 3-second cap holds even when the time scale is 0 or slowed.
		// After the cap the loop ends, though the animation may still be playing.
		float start = Time.realtimeSinceStartup;
		while (!isAnimeFinished)
		{
			if (Time.realtimeSinceStartup - start > 3f)
			{
				isAnimeFinished = true;
			}
			yield return null;
		}
	}
}
