/*
 * A pooled particle effect identified by KIND. Make takes a free object of that kind from the
 * given pool, or creates one from the prefab named after the kind. It then resets the object,
 * places it and starts its particle system, looping only for the background kinds. MakeAttack adds
 * a timed straight move toward a target. Update retires the effect when the move ends or, for
 * non-looping kinds, once the particles are no longer alive. A retired effect goes back to its
 * pool, or is destroyed when it has none.
 */
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	PSEffect.cs
	@brief	パーティクルエフェクト。背景は流し続け、それ以外は再生が終わったら
			プールへ戻す(プールが無ければ破棄する)
*/
//------------------------------------------------------------------------------
public class PSEffect : PSBase
{
	public enum KIND
	{
		NONE = 0,

		ATTACK_R,
		ATTACK_G,
		ATTACK_B,
		ATTACK_Y,
		ATTACK_P,
		ATTACK_W,

		HIT_R,
		HIT_G,
		HIT_B,
		HIT_Y,
		HIT_P,

		GACHA_GET_RED00,
		GACHA_GET_GREEN00,
		GACHA_GET_BLUE00,
		GACHA_GET_YELLOW00,
		GACHA_GET_PURPLE00,
		GACHA_GET_RED01,
		GACHA_GET_GREEN01,
		GACHA_GET_BLUE01,
		GACHA_GET_YELLOW01,
		GACHA_GET_PURPLE01,
		GACHA_GET_RED02,
		GACHA_GET_GREEN02,
		GACHA_GET_BLUE02,
		GACHA_GET_YELLOW02,
		GACHA_GET_PURPLE02,

		GACHA_GET_SHINE_RED00,
		GACHA_GET_SHINE_GREEN00,
		GACHA_GET_SHINE_BLUE00,
		GACHA_GET_SHINE_YELLOW00,
		GACHA_GET_SHINE_PURPLE00,
		GACHA_GET_SHINE_RED01,
		GACHA_GET_SHINE_GREEN01,
		GACHA_GET_SHINE_BLUE01,
		GACHA_GET_SHINE_YELLOW01,
		GACHA_GET_SHINE_PURPLE01,
		GACHA_GET_SHINE_RED02,
		GACHA_GET_SHINE_GREEN02,
		GACHA_GET_SHINE_BLUE02,
		GACHA_GET_SHINE_YELLOW02,
		GACHA_GET_SHINE_PURPLE02,

		MENUBACK00,
		MENUBACK01,
		GACHABACK00,
	}

	public OP_PSEffect	ObjectPool;
	public KIND			kind = KIND.NONE;

	// 目標へ移動する演出(MakeAttack)
	private bool		mMoving;
	private Vector3		mFrom;
	private Vector3		mTo;
	private float		mMoveTime;
	private float		mElapsed;

	/// <summary>
	/// 生成して返す。プールがあればまず再利用する
	/// </summary>
	/// <param name="_op">プール(無ければnull)</param>
	/// <param name="_parent">親</param>
	/// <param name="_kind">種類(プレハブ名は種類名)</param>
	/// <param name="_pos">ローカル位置</param>
	/// <param name="_rot">ローカル回転</param>
	/// <param name="_scl">ローカルスケール</param>
	public static PSEffect Make(OP_PSEffect _op, GameObject _parent, KIND _kind, Vector3 _pos, Vector3 _rot, Vector3 _scl)
	{
		PSEffect ps = null;
		if (_op != null)
		{
			ps = _op.GetObject(_kind);
			if (ps != null)
			{
				// A reused object is moved under _parent before it is placed.
				Util.SetGameObject(ps.gameObject, _parent);
			}
		}
		if (ps == null)
		{
			GameObject go = Util.CreateNewPSFromPrefab("PSEffect_" + _kind, _parent, _kind.ToString());
			ps = go.AddComponent<PSEffect>();
		}
		// The pool is stored on the object so SelfKill can return it there; null means destroy
		// instead.
		ps.ObjectPool = _op;
		ps.kind = _kind;
		// Reset clears velocity and any move left from a previous use before the new values are
		// set.
		ps.Reset();
		ps._pos = _pos;
		ps._rot = _rot;
		ps._scl = _scl;
		// 背景は流し続ける
		ps.mLoop = (_kind == KIND.MENUBACK00 || _kind == KIND.MENUBACK01 || _kind == KIND.GACHABACK00);
		ps.SetParticleSystem(ps.GetComponent<ParticleSystem>());
		if (ps.particleSystem != null)
		{
			ps.particleSystem.loop = ps.mLoop;
			ps.particleSystem.Play();
		}
		return ps;
	}

	/// <summary>
	/// 通常攻撃(ビーム)。_pos から目標の位置まで _time 秒で移動し、着いたら消える
	/// </summary>
	public static PSEffect MakeAttack(OP_PSEffect _op, GameObject _parent, KIND _kind, Vector3 _pos, Vector3 _rot, Vector3 _scl, GameObject _target, float _time)
	{
		PSEffect ps = Make(_op, _parent, _kind, _pos, _rot, _scl);
		ps.mFrom = _pos;
		// The target's localPosition is taken as a point in this effect's parent space. With no
		// target, the effect stays at _pos and ends after _time.
		ps.mTo = (_target != null) ? _target.transform.localPosition : _pos;
		ps.mMoveTime = _time;
		ps.mElapsed = 0f;
		ps.mMoving = true;
		return ps;
	}

	public override void Reset()
	{
		base.Reset();
		mMoving = false;
		mElapsed = 0f;
	}

	protected override void Update()
	{
		base.Update();
		if (mMoving)
		{
			mElapsed += Time.deltaTime;
			// Progress is elapsed time divided by move time, capped at 1: with _time 0.5, after
			// 0.25 s the effect is halfway. A time of 0 or less jumps to the target and ends in
			// the same frame.
			float t = (mMoveTime > 0f) ? Mathf.Min(1f, mElapsed / mMoveTime) : 1f;
			// Written after base.Update, so while moving this overrides any velocity movement.
			_pos = Vector3.Lerp(mFrom, mTo, t);
			if (t >= 1f)
			{
				mMoving = false;
				SelfKill();
			}
			// While moving, the particle-alive check below is skipped, so a move always ends by
			// time.
			return;
		}
		// Looping kinds are never retired by this check.
		if (!mLoop && (mParticleSystem == null || !mParticleSystem.IsAlive()))
		{
			SelfKill();
		}
	}

	/// <summary>
	/// プールへ戻す。プールが無ければ破棄する
	/// </summary>
	void SelfKill()
	{
		if (ObjectPool != null)
		{
			// ReturnObject deactivates the object, which stops Update until the pool hands it out
			// again.
			ObjectPool.ReturnObject(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
	}
}
