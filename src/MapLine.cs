/*
 * Shows a map route line whose animation follows a stage's status and plays lock and unlock
 * transitions. Init parses the route order from the name and resolves the stage number and status,
 * taking them from event data in event mode. It then picks the NOOPEN, LOCK_IDLE or UNLOCK_IDLE
 * clip. LockAnime and UnlockAnime spawn a one-shot child animation and set OFF or ON. The child's
 * finish callback raises a flag, after which Update switches to the idle clip, destroys the child
 * and returns to STAY.
 */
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
public class MapLine : MapEntity
{
	/// <summary>
	/// Copy of the current state, taken at the start of every Update.
	/// </summary>
	public STATE mStateStatus = STATE.STAY;
	protected float mStateTime = 0.0f;

	public int StageNo { get; protected set; }		// マップ通算ステージ番号

	protected int mMapIndex = 0;		// グループ内のindex

	protected bool mFirstInitialized = false;

	protected bool mBookedCallback = false;

	protected Def.SERIES mSeries;
	public bool IsUnlockAnimeFinished
	{
		get
		{
			return mIsUnlockAnimeFinished;
		}
	}
	public bool IsLockAnimeFinished
	{
		get
		{
			return mIsLockAnimeFinished;
		}
	}

	/// <summary>
	/// Set by the one-shot callbacks; the public fields and the read-only properties share the same
	/// values.
	/// </summary>
	public bool mIsUnlockAnimeFinished = false;
	public bool mIsLockAnimeFinished = false;
	protected OneShotAnime mOneShotAnime = null;

	public MapLine()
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
	/// Replaces MapEntity.Update without calling it, so finished clips are not restarted and the
	/// tap and disappear handling do not run for lines.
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
				// ON stays in place until the unlock one-shot reports completion; only then is the
				// idle clip switched and the child destroyed.
				if (mIsUnlockAnimeFinished == true)
				{
					PlayAnime(DefaultAnimeKey + "_UNLOCK_IDLE", true);
					if (mOneShotAnime != null)
					{
						Destroy(mOneShotAnime.gameObject);
						mOneShotAnime = null;
					}
					mState.Change(STATE.STAY);
				}
			}
			break;

		case STATE.OFF:
			{
				if (mIsLockAnimeFinished == true)
				{
					PlayAnime(DefaultAnimeKey + "_LOCK_IDLE", true);
					if (mOneShotAnime != null)
					{
						Destroy(mOneShotAnime.gameObject);
						mOneShotAnime = null;
					}
					mState.Change(STATE.STAY);
				}
			}
			break;

		case STATE.WAIT:
			{
				// WAIT ends when the sprite's clip finishes or when mForceAnimeFinished is set,
				// and the flag is cleared on use.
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
		int a_mapIndex,
		float x,
		float y,
		Vector3 scale,
		float a_rad,
		string a_animeKey)
	{
		mMapIndex = a_mapIndex;
		AnimeKey = a_animeKey;
		DefaultAnimeKey = a_animeKey;
		mAtlas = atlas;
		mScale = scale;

		this._zrot = a_rad;

		float z = Def.MAP_LINE_Z;

		// The name must be a number such as 12.5, since float.Parse throws for anything else. The
		// invariant culture keeps "." as the decimal separator.
		float t_routeOrder = float.Parse(_name, System.Globalization.CultureInfo.InvariantCulture);

		this._pos = new Vector3(x, y, z);

		Player t_player = mGame.mPlayer;
		{
			mSeries = t_player.Data.CurrentSeries;
		}

		int t_no = Def.GetStageNoByRouteOrder(t_routeOrder);
		StageNo = t_no;

		gameObject.name = "line_"+ t_no;
		Player.STAGE_STATUS t_status = Player.STAGE_STATUS.NOOPEN;
		// In event mode the status comes from the current event's course. If no event data is
		// found, the line stays NOOPEN.
		if (mGame.mEventMode)
		{
			int t_eventID = t_player.Data.CurrentEventID;
			PlayerEventData t_eventData;
			t_player.Data.GetMapData(mSeries, t_eventID, out t_eventData);
			if (t_eventData != null)
			{
				t_status = t_player.GetLineStatus(t_eventID, t_eventData.CourseID, t_no);
			}
		}
		else
		{
			t_status = t_player.GetLineStatus(mSeries, t_no);
		}
		// Any status other than NOOPEN or LOCK shows the unlocked idle clip.
		switch (t_status)
		{
			case Player.STAGE_STATUS.NOOPEN:
			{
				PlayAnime(AnimeKey + "_NOOPEN", true);
			}
			break;
		case Player.STAGE_STATUS.LOCK:
			{
				PlayAnime(AnimeKey + "_LOCK_IDLE", true);
			}
			break;
		default:
			{
				PlayAnime(AnimeKey + "_UNLOCK_IDLE", true);
			}
			break;
		}
		
		
		// Tap handling is disabled, so ContainsPoint returns false for lines.
		IsLockTapAnime = false;
		HasTapAnime = false;
		mFirstInitialized = true;
	}

	public void ChangeAnime( Player.STAGE_STATUS a_status )
	{
		switch (a_status)
		{
			case Player.STAGE_STATUS.NOOPEN:
				{
					// NOOPEN here plays the fixed key MAP_F_FIXED_1, not AnimeKey + _NOOPEN as
					// Init does.
					PlayAnime("MAP_F_FIXED_1", true);
				}
				break;
		case Player.STAGE_STATUS.LOCK:
			{
				PlayAnime(AnimeKey + "_LOCK_IDLE", true);
			}
			break;
		default:
			{
				PlayAnime(AnimeKey + "_UNLOCK_IDLE", true);
			}
			break;
		}
	}

	public void LockAnime()
	{
		AnimeKey = DefaultAnimeKey;

		// An empty map means ChangeAnime swaps no parts for the clips that follow.
		mChangeParts = new Dictionary<string, string>();

		mState.Change(STATE.OFF);
		// The flag is cleared before the one-shot is created, so a completion reported by its
		// callback is not overwritten.
		mIsLockAnimeFinished = false;

		mOneShotAnime = Util.CreateOneShotAnime("LineLock",
												AnimeKey + "_LOCK",
												this.gameObject,
												Vector3.zero,
												Vector3.one,
												0.0f,
												0.0f,
												false,
												OnLockAnimationFinished);
		mGame.PlaySe("SE_MAP_OPEN_AREA", -1, 0.3f, 0.1f);
	}

	public void UnlockAnime()
	{
		AnimeKey = DefaultAnimeKey;

		mChangeParts = new Dictionary<string, string>();

		mState.Change(STATE.ON);
		mIsUnlockAnimeFinished = false;

		mOneShotAnime = Util.CreateOneShotAnime("LineUnlock",
												AnimeKey + "_UNLOCK",
												this.gameObject,
												Vector3.zero,
												Vector3.one,
												0.0f,
												0.0f,
												false,
												OnUnlockAnimationFinished);

		mGame.PlaySe("SE_MAP_OPEN_AREA", -1, 1.0f, 0.1f);
	}

	public void SetEnable(bool a_flg)
	{
	}

	/// <summary>
	/// Passed to CreateOneShotAnime as the finish callback; the OFF case in Update watches the flag
	/// it sets.
	/// </summary>
	public void OnLockAnimationFinished(SsSprite sprite)
	{
		mIsLockAnimeFinished = true;
	}
	public void OnUnlockAnimationFinished(SsSprite sprite)
	{
		mIsUnlockAnimeFinished = true;
	}
}
