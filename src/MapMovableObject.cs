/*
 * Moves a decorative sprite once across the map along a quadratic Bezier curve and reports when it
 * arrives. Init randomizes the start height, derives the end point from the angle and x, and bends
 * the control point by up to 15 degrees. It also picks a speed, plays the clip and attaches a
 * particle emitter for each part whose name starts with pe_. In STAY, Update advances the curve
 * parameter; once the end is reached, it keeps invoking the registered OnDisappeared callback in
 * WAIT. OnDestroy and the emitter's destroy callback both release the particle object.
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
public class MapMovableObject : MapEntity
{
	// 状態
	public STATE mStateStatus = STATE.STAY;
	/// <summary>
	/// Receives the object that has reached its target; registered through SetDisappearedCallback.
	/// </summary>
	public delegate void OnDisappeared(MapMovableObject a_object);
	private OnDisappeared mCallback = null;
	
	private float mStateTime = 0.0f;

	private Vector3 mDirection = Vector3.zero;

	// 2次ベジェ曲線
	private Vector3 mBasePos = Vector3.zero;
	private Vector3 mTargetPos = Vector3.zero;
	private Vector3 mControlPos = Vector3.zero;


	private int mSpawnPointIndex = -1;
	private float mSpeed = 0.0f;

	private float mAlpha = 1.0f;

	private bool mFirstInitialized = false;

	private string mName = "";
	private int mCounter = 0;

	private bool mIsUnlock = false;

	private bool mHasParticle = false;
	private ParticleOnSSAnime mParticle = null;

	private bool mNoAngle = false;

	public float mTime = 0.0f;
	public MapMovableObject()
		: base()
	{
	}

	public void SetDisappearedCallback(OnDisappeared callback)
	{
		mCallback = callback;
	}

	public override void Start()
	{
		base.Start();
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		if (mParticle != null)
		{
			Destroy(mParticle.gameObject);
			mParticle = null;
		}
	}

	public override void Update()
	{
		mStateStatus = mState.GetStatus();

		switch (mStateStatus)
		{
			case STATE.STAY:
				{
					// mStateTime grows in degrees and is clamped to 90, and the curve parameter is
					// its sine, so movement eases out. With speed 20 the angle reaches 90 in 4.5
					// s, and the sine passes 0.999 near 87.4 degrees, after about 4.37 s.
					mStateTime += Time.deltaTime * mSpeed;
					float t_angle = mStateTime;

					if (t_angle >= 90.0f)
					{
						t_angle = 90.0f;
					}
					mTime = Mathf.Sin(t_angle * Mathf.Deg2Rad);
					float t_timeMax = 0.999f;
					// Objects created with a_noAngle end at t = 0.65, which is 40.5 degrees. At
					// speeds 0.5 to 1.6 that takes about 25 to 81 seconds.
					if (mNoAngle)
					{
						t_timeMax = 0.650f;
					}
					if (mTime >= t_timeMax)
					{
						// Reaching the threshold snaps t to 1, which places the object exactly on
						// mTargetPos in that frame before WAIT.
						mTime = 1.0f;
						mState.Change(STATE.WAIT);
					}

					float t = mTime;
					// Quadratic Bezier: (1-t)² times base, plus 2t(1-t) times control, plus t²
					// times target. The z value is kept from the current position.
					float x2 = t * t * mTargetPos.x + 2.0f * t * (1.0f - t) * mControlPos.x + (1.0f - t) * (1.0f - t) * mBasePos.x;
					float y2 = t * t * mTargetPos.y + 2.0f * t * (1.0f - t) * mControlPos.y + (1.0f - t) * (1.0f - t) * mBasePos.y;

					this._pos = new Vector3(x2, y2, this._pos.z);
				}
				break;

			case STATE.WAIT:
				{
					// The callback runs on every Update while the state stays WAIT, and nothing in
					// this class leaves WAIT.
					if (mCallback != null)
					{
						mCallback(this);
					}
				}
				break;
		}

		mState.Update();
	}

	public void Init(
		int _counter,
		string _name,
		JALTAROImage atlas,
		float x,
		float y,
		Vector3 scale,
		float a_deg,
		int a_spawn,
		int a_mapIndex,
		Def.SERIES a_series,
		bool a_noAngle,
		string a_animeKey,
		float a_offset = 0.0f)
	{
		AnimeKey = a_animeKey;
		DefaultAnimeKey = a_animeKey;
		mCounter = _counter;
		mName = _name;
		mAtlas = atlas;
		mScale = scale;

		float rad = a_deg * Mathf.Deg2Rad;
		mNoAngle = a_noAngle;
		mSpawnPointIndex = a_spawn;

		float z = Def.MAP_MOVABLE_Z;
		var zPos = 0.0f;

		if (mNoAngle)
		{
			z = Def.MAP_ENTITY_Z;
			zPos = 10;

			// These objects get a random alpha of 0.5 to 1. The y shift uses the int overload of
			// Random.Range, giving -3 to 9 steps of 20, so -60 to 180.
			mAlpha = UnityEngine.Random.Range(0.5f, 1.0f);
			y += UnityEngine.Random.Range(-3, 10) * 20;
		}
		else
		{
			y += UnityEngine.Random.Range(-50.0f, 50.0f);
		}

		// The base keeps the unscaled x; only the travel distance uses x * 1.2.
		mBasePos = new Vector3(x, y, z);

		x = x * 1.2f;

		float t_mawari = 0.0f;
		if (x > 0.0f)
		{
			// The direction is twice the scaled x along the angle, and the signs make both
			// branches travel toward -cos/-sin. Example: x 100 at angle 0 becomes 120, giving
			// direction (-240, 0) and target x -140. With x exactly 0 the direction is zero and
			// the object never moves.
			mDirection = new Vector3(-1.0f * Mathf.Cos(rad), -1.0f * Mathf.Sin(rad), z) * x * 2.0f;
		}
		else if (x < 0.0f)
		{
			mDirection = new Vector3(Mathf.Cos(rad), Mathf.Sin(rad), z) * x * 2.0f;
		}
		else
		{
			mDirection = new Vector3(Mathf.Cos(rad), y, z) * x * 2.0f;
		}

		if (mNoAngle == false)
		{
			if (x > 0.0f)
			{
				// The control point is the direction rotated by a random 0 to 15 degrees, with the
				// sign chosen by side, so the path bows. With a_noAngle the rotation stays 0, the
				// control point falls on the target in x and y, and the path is straight.
				t_mawari = UnityEngine.Random.Range(0.0f, 15.0f);
			}
			else
			{
				t_mawari = -UnityEngine.Random.Range(0.0f, 15.0f);
			}

			mSpeed = 20.0f;
		}
		else
		{
			mSpeed = UnityEngine.Random.Range(0.5f, 1.6f);
		}

		mTargetPos = mBasePos + mDirection;

		Vector3 t_mawarida = new Vector3(
			mDirection.x * Mathf.Cos(t_mawari * Mathf.Deg2Rad) - mDirection.y * Mathf.Sin(t_mawari * Mathf.Deg2Rad),
			mDirection.x * Mathf.Sin(t_mawari * Mathf.Deg2Rad) + mDirection.y * Mathf.Cos(t_mawari * Mathf.Deg2Rad),
			z);

		mControlPos = t_mawarida + mBasePos;

		mStateTime = 0.0f;

		this._pos = mBasePos;
		this._zrot = 0.0f;

		PlayAnime(AnimeKey, true);

		if (_sprite != null)
		{
			if (_sprite.Animation != null)
			{
				SsAnimation t_animation = _sprite.Animation;

				SsPartRes[] parts = t_animation.PartList;
				for (int i = 0; i < parts.Length; i++)
				{
					if (parts[i].IsRoot == true)
					{
						continue;
					}

					// A part named like pe_star_big spawns Particles/star_big: every piece after
					// the first is joined back with underscores.
					if (parts[i].Name.StartsWith("pe_"))
					{
						string[] t_particleData = parts[i].Name.Split('_');
						if (t_particleData.Length > 1)
						{
							// 先頭は「pe」なのでそれ以外か
							string t_particleName = string.Empty;
							for (int j1 = 1; j1 < t_particleData.Length; j1++)
							{
								t_particleName = t_particleName + t_particleData[j1] + '_';
							}
							t_particleName = t_particleName.TrimEnd('_');

							GameObject t_effectObject = Util.CreateGameObject(_name + "_pe", null);
							mParticle = t_effectObject.AddComponent<ParticleOnSSAnime>();
							mParticle.Init(_sprite, "Particles/" + t_particleName, 5.0f, parts[i].Name, this.gameObject, a_offset);
							mParticle.SetEmitterDestroyCallback(OnParticleFinished);
							mParticle.Play();
						}
					}
				}
			}
		}
		if (mNoAngle)
		{
			// The random alpha is applied after the clip has started.
			SetAlpha(mAlpha);
		}
		mFirstInitialized = true;
	}

	public void ResetAnime()
	{
		mChangeParts = new Dictionary<string, string>();
		PlayAnime(AnimeKey, true);
	}

	public void OnParticleFinished()
	{
		if (mParticle != null)
		{
			GameMain.SafeDestroy(mParticle.gameObject);
			mParticle = null;
		}
	}

	public void SetEnable(bool a_flg)
	{
	}
}
