/*
 * An unpooled particle effect. Make always creates a new object from the prefab named after the
 * kind and forces non-looping playback. Update destroys the object once its particle system stops
 * being alive or is missing. PSBase velocity movement still applies while it plays.
 */
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	PSOneShot.cs
	@brief	1回だけ再生して、終わったら自分を破棄するパーティクル
*/
//------------------------------------------------------------------------------
public class PSOneShot : PSBase
{
	public enum KIND
	{
		NONE = 0,

		SOULCHARGE_R,
		SOULCHARGE_G,
		SOULCHARGE_B,
		SOULCHARGE_Y,
		SOULCHARGE_P,
		SOULCHARGE_W,

		FEVER,
		RECOVER_NOUSE,
	}

	public KIND kind = KIND.NONE;

	/// <summary>
	/// 生成して再生する(プレハブ名は種類名)
	/// </summary>
	public static PSOneShot Make(GameObject _parent, KIND _kind, Vector3 _pos, Vector3 _rot, Vector3 _scl)
	{
		GameObject go = Util.CreateNewPSFromPrefab("PSOneShot_" + _kind, _parent, _kind.ToString());
		PSOneShot ps = go.AddComponent<PSOneShot>();
		ps.kind = _kind;
		ps._pos = _pos;
		ps._rot = _rot;
		ps._scl = _scl;
		ps.SetParticleSystem(go.GetComponent<ParticleSystem>());
		if (ps.particleSystem != null)
		{
			ps.particleSystem.loop = false;
			ps.particleSystem.Play();
		}
		return ps;
	}

	protected override void Update()
	{
		base.Update();
		// A prefab without a ParticleSystem is destroyed on its first Update.
		if (mParticleSystem == null || !mParticleSystem.IsAlive())
		{
			Destroy(gameObject);
		}
	}
}
