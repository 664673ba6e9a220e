/*
 * Covers a map area with a mask sprite and fades it away when the area unlocks. When locked, Init
 * swaps the change000 part to the named atlas entry and shows it opaque. Otherwise it maps that
 * part to "null" and hides it with alpha 0. UnlockAnime enables taps, enters ON and starts a
 * coroutine that fades alpha out over one second. Once the coroutine's flag is set, Update replays
 * the default clip with change000 mapped to "null" and returns to STAY.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// =================================================================================
/// <summary>
/// マップやダンジョンに表示されるObject
/// </summary>
/// <remarks>
/// ・描画・アニメーション管理
/// ・タップ判定取得
/// ・タップ時のアニメーション再生・終了後のコールバック
/// </remarks>
// =================================================================================
public class MapMask : MapEntity
{
	public STATE mStateStatus = STATE.STAY;
	protected float mStateTime = 0.0f;

	protected int mMapIndex = 0;		// グループ内のindex

	protected bool mFirstInitialized = false;

	protected bool mBookedCallback = false;

	protected Def.SERIES mSeries;

	protected bool mIsUnlockAnimeFinished = false;

	public bool IsUnlockAnimeFinished
	{
		get
		{
			return mIsUnlockAnimeFinished;
		}
	}

	protected OneShotAnime mOneShotAnime = null;

	public MapMask()
		: base()
	{
	}

	public override void Awake()
	{
		base.Awake();
	}

	public override void Start()
	{
		base.Start();
	}


	/// <summary>
	/// Replaces MapEntity.Update without calling it; OFF does nothing here.
	/// </summary>
	public override void Update()
	{
		mStateStatus = mState.GetStatus();

		switch (mStateStatus)
		{
		case STATE.STAY:
			{
			}
			break;

		case STATE.ON:
			{
				if (mIsUnlockAnimeFinished == true)
				{
					// A fresh map is built so the replayed clip maps change000 to "null" whatever
					// Init set before.
					mChangeParts = new Dictionary<string, string>();
					mChangeParts["change000"] = "null";
					PlayAnime(DefaultAnimeKey, true);

					mState.Change(STATE.STAY);
				}
			}
			break;

		case STATE.OFF:
		{
		}
		break;

		case STATE.WAIT:
			{
				if (_sprite.IsAnimationFinished() ||
					mForceAnimeFinished)
				{
					mForceAnimeFinished = false;
					mState.Change(STATE.STAY);
				}
			}
			break;
		}

		mState.Update();
	}

	public virtual void Init(
		int _counter,
		string _name,
		JALTAROImage atlas,
		float x,
		float y,
		Vector3 scale,
		int a_mapIndex,
		string a_animeKey,
		bool a_isLock)
	{
		// The series is fixed here rather than taken from the player.
		mSeries = Def.SERIES.SM_FIRST;
		mMapIndex = a_mapIndex;
		AnimeKey = a_animeKey;
		DefaultAnimeKey = a_animeKey;
		mAtlas = atlas;
		mScale = scale;
		mChangeParts = new Dictionary<string, string>();

		float z = Def.MAP_SIGN_Z;

		this._pos = new Vector3(x, y, z);

		bool t_isLock = a_isLock;
		float t_alpha = 1.0f;
		if (t_isLock == true)
		{
			IsLockTapAnime = false;

			t_alpha = 1.0f;
			// The mask part is drawn from the atlas entry named by _name.
			mChangeParts["change000"] = _name;
		}
		else
		{
			mChangeParts["change000"] = "null";

			t_alpha = 0.0f;
		}
		PlayAnime(AnimeKey, true);
		// Alpha is set after PlayAnime so it applies to the parts of the clip just started.
		SetAlpha(t_alpha);
		HasTapAnime = false;
		mFirstInitialized = true;
	}

	public void UnlockAnime()
	{
		AnimeKey = DefaultAnimeKey;

		// Enabling HasTapAnime lets ContainsPoint report hits from now on.
		HasTapAnime = true;
		mState.Change(STATE.ON);
		mIsUnlockAnimeFinished = false;
		StartCoroutine(UnlockAnimation());
	}
	
	public void SetEnable(bool a_flg)
	{
	}

	protected IEnumerator UnlockAnimation()
	{
		const float SPEED = 90f;
		const float START_ALPHA = 1.0f;
		const float TARGET_ALPHA = 0.0f;
		float angle = 0.0f;
		float alpha = START_ALPHA;


		// At 90 degrees per second the fade takes one second. Alpha is 1 - sin(angle), so after
		// 0.5 s (45 degrees) it is about 0.29.
		while (angle < 90f)
		{
			bool isBreak = false;
			//終了判定は各自で
			angle += Time.deltaTime * SPEED;
			// The last step is clamped to 90 so alpha lands exactly on 0. The loop then exits
			// without yielding, so the finish flag is set in the same frame.
			if (angle > 90f)
			{
				angle = 90f;
				isBreak = true;
			}
			alpha = START_ALPHA + Mathf.Sin(angle * Mathf.Deg2Rad) * (TARGET_ALPHA - START_ALPHA);
			SetAlpha(alpha);
			if (isBreak == true)
			{
				break;
			}
			yield return 0;
		}
		OnUnlockAnimationFinished();
	}

	public void OnUnlockAnimationFinished()
	{
		mIsUnlockAnimeFinished = true;
	}
}
