/*
 * Flies a puzzle tile's sprite from a base position to a target position, then removes the object.
 * Init stores the tile's kind, form and data, creates a child TileSprite and places the object.
 * Update then runs a three-state machine. ENTER waits out the delay, optionally circling first.
 * MOVE eases toward the target and fires the finished callback on arrival. KILL destroys the
 * object once the trail particle is gone. Start attaches the particle only if Init enabled the
 * trail, so Init must run before Start.
 */
using System;
using UnityEngine;

public class AdvPuzzleTileSprite : MonoBehaviour
{
	public enum STATE
	{
		ENTER,
		MOVE,
		KILL
	}

	public delegate void OnMoveFinished(Def.TILE_KIND kind);

	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.ENTER);

	protected Def.TILE_KIND mKind;

	protected Def.TILE_FORM mForm;

	protected Vector3 mBasePos;

	protected Vector3 mTargetPos;

	protected bool mEffectFlip;

	protected bool mRoll;

	protected float mAngle;

	protected float mDistanceCount;

	protected float mMoveTime;

	protected float mTimer;

	protected float mParticleKillTimer;

	protected ParticleSystem mParticle;

	protected bool mParticleEnable;

	protected float mDelayTime;

	protected TileData mData;

	protected TileSprite mTileSprite;

	protected OnMoveFinished mMoveFinishedCallback = delegate
	{
	};

	private GameMain mGame;

	private void Awake()
	{
		// Seconds spent circling in ENTER when rolling, before switching to MOVE.
		mTimer = 1.5f;
		mAngle = 0f;
		mGame = SingletonMonoBehaviour<GameMain>.Instance;
	}

	private void Start()
	{
		mParticle = null;
		if (mParticleEnable)
		{
			mParticle = GameMain.GetParticle("Particles/HappinessParticle").GetComponent<ParticleSystem>();
			mParticle.gameObject.transform.parent = base.transform;
			mParticle.gameObject.layer = base.gameObject.layer;
			mParticle.gameObject.transform.localScale = Vector3.one;
			mParticle.gameObject.transform.localPosition = new Vector3(0f, 0f, 5f);
			mParticle.Play();
		}
	}

	protected virtual void CreateSprite()
	{
		string text = string.Empty;
		CHANGE_PART_INFO[] value;
		TileData.DROP_ANIME_TYPE value2 = TileData.DROP_ANIME_TYPE.NORMAL;
		mData.GetAnimeType(ref value2, mForm);
		text = mData.DropAnimeNames[(int)value2];
		// The literal "null" in the name table marks a form with no drop animation, so no
		// animation or scale is applied.
		if (text == "null")
		{
			return;
		}
		mData.GetChangePartsInfo(value2, mForm, out value);
		mTileSprite.ChangeAnime(text, value, loop: true, 0, delegate(SsSprite ss)
		{
			ss.Pause();
		});
		mTileSprite._scl = new Vector3(Def.TILE_SCALE * 0.75f, Def.TILE_SCALE * 0.75f, 1f);
	}

	public virtual void Init(Vector3 basePos, Vector3 targetPos, PuzzleTile tile, bool effectFlip, bool trail, float delayTime, GameObject stayParent, string overWriteImage = "", bool roll = false)
	{
		mKind = tile.Kind;
		mForm = tile.Form;
		mBasePos = basePos;
		mTargetPos = targetPos;
		mEffectFlip = effectFlip;
		mParticleEnable = trail;
		// Trail flights take one second and plain flights half a second.
		mMoveTime = 1f;
		if (!trail)
		{
			mMoveTime = 0.5f;
		}
		mDelayTime = delayTime;
		mRoll = roll;
		mData = tile.Data;
		mTileSprite = Util.CreateGameObject("TileSprite", base.gameObject).AddComponent<TileSprite>();
		mTileSprite.Atlas = ResourceManager.LoadImage("PUZZLE_TILE").Image;
		base.gameObject.transform.position = new Vector3(mBasePos.x, mBasePos.y, -2f);
		// With no delay, Update runs once immediately so the sprite is built and ENTER is handled
		// without waiting a frame.
		if (mDelayTime == 0f)
		{
			mDistanceCount = 0f;
			Update();
		}
	}

	protected virtual void Update()
	{
		float x;
		float y;
		switch (mState.GetStatus())
		{
		case STATE.ENTER:
		{
			if (mDelayTime > 0f)
			{
				mDelayTime -= Time.deltaTime;
				break;
			}
			if (mRoll)
			{
				CreateSprite();
				// The angle falls 480 degrees per second on a 20-unit radius around the base, so
				// the 1.5-second timer gives two full clockwise turns.
				mAngle -= Time.deltaTime * 480f;
				x = Mathf.Cos(mAngle * ((float)Math.PI / 180f)) * 20f;
				y = Mathf.Sin(mAngle * ((float)Math.PI / 180f)) * 20f;
				base.gameObject.transform.position = new Vector3(mBasePos.x + x, mBasePos.y + y, -2f);
				mTimer -= Time.deltaTime;
				if (mTimer <= 0f)
				{
					mState.Change(STATE.MOVE);
					mDistanceCount = 0f;
				}
			}
			else
			{
				CreateSprite();
				mState.Change(STATE.MOVE);
				mDistanceCount = 0f;
			}
			break;
		}
		case STATE.MOVE:
		{
			Vector3 vector = mTargetPos - mBasePos;
			// mDistanceCount goes from 0 to 90 over mMoveTime seconds, and its sine is the eased
			// progress. For example, halfway in time (45) gives about 0.71 of the distance.
			mDistanceCount += Time.deltaTime * (90f / mMoveTime);
			if (mDistanceCount > 90f)
			{
				mDistanceCount = 90f;
			}
			float num = Mathf.Sin(mDistanceCount * ((float)Math.PI / 180f));
			x = vector.x * num;
			y = vector.y * num;
			if (mParticleEnable)
			{
				if (mEffectFlip)
				{
					// The sine of twice the angle is 0 at both ends and peaks at 200 units midway,
					// bowing the path sideways. mEffectFlip picks the side.
					x += Mathf.Sin(mDistanceCount * 2f * ((float)Math.PI / 180f)) * 200f;
				}
				else
				{
					x -= Mathf.Sin(mDistanceCount * 2f * ((float)Math.PI / 180f)) * 200f;
				}
			}
			// Shrinks to 0.8 scale at arrival.
			base.gameObject.transform.localScale = new Vector3(1f - num * 0.2f, 1f - num * 0.2f, 1f);
			if (mDistanceCount >= 90f)
			{
				// Snapping the base to the target and zeroing the offsets places the object
				// exactly on the target.
				mBasePos = mTargetPos;
				mTimer = 0.2f;
				// Gives the stopped particle two seconds to fade before its object is destroyed
				// below.
				mParticleKillTimer = 2f;
				if (mParticle != null)
				{
					mParticle.Stop();
				}
				x = 0f;
				y = 0f;
				mTileSprite.gameObject.SetActive(value: false);
				mState.Change(STATE.KILL);
				mMoveFinishedCallback(mKind);
			}
			base.gameObject.transform.position = new Vector3(mBasePos.x + x, mBasePos.y + y, -2f);
			break;
		}
		case STATE.KILL:
			// KILL waits for the particle timer to clear mParticle. Without a trail it is already
			// null, so destruction happens on the first KILL frame.
			if (mParticle == null)
			{
				UnityEngine.Object.Destroy(base.gameObject);
				mTileSprite = null;
			}
			break;
		}
		mState.Update();
		if (mParticleKillTimer > 0f)
		{
			mParticleKillTimer -= Time.deltaTime;
			if (mParticleKillTimer <= 0f && mParticle != null)
			{
				UnityEngine.Object.Destroy(mParticle.gameObject);
				mParticle = null;
			}
		}
	}

	/// <summary>
	/// Replaces the default empty delegate. The callback receives the tile kind once, on arrival.
	/// </summary>
	public void SetFinishedCallback(OnMoveFinished callBack)
	{
		mMoveFinishedCallback = callBack;
	}
}
