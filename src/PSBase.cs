/*
 * Base for particle effect objects. Update skips frames while Time.timeScale is 0; otherwise it
 * runs the optional updateFunc and then moves _pos by v_pos scaled by GameMain.frameDeltaMul.
 * Reset clears the velocity, and subclasses reused from pools override it.
 */
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	PSBase.cs
	@brief	パーティクル演出オブジェクトの基底。毎フレームの処理(updateFunc)と
			速度(v_pos)による移動を持つ
*/
//------------------------------------------------------------------------------
public class PSBase : LocalTransformObject
{
	protected delegate void UpdateFunc();
	protected UpdateFunc updateFunc;

	protected ParticleSystem mParticleSystem;

	// SSアニメ演出の時、終わったら最初から流し直すか
	public bool mLoop = false;

	// 実際の位置ではない、演出上の擬似的なZ位置
	public float _posz;

	// 1フレーム(基準フレーム)あたりの移動量
	protected Vector3 m_v_pos = Vector3.zero;
	public Vector3 v_pos
	{
		get { return m_v_pos; }
		set { m_v_pos = value; }
	}

	public ParticleSystem particleSystem
	{
		get { return mParticleSystem; }
	}

	public void SetParticleSystem(ParticleSystem a_particle)
	{
		mParticleSystem = a_particle;
	}

	protected virtual void Awake()
	{
	}

	protected virtual void Start()
	{
	}

	/// <summary>
	/// プールから再利用する時の初期化
	/// </summary>
	public virtual void Reset()
	{
		m_v_pos = Vector3.zero;
	}

	protected virtual void Update()
	{
		// 一時停止中は動かさない
		if (Time.timeScale == 0f)
		{
			// Returning here also stops updateFunc, so neither movement nor per-frame logic runs
			// while paused.
			return;
		}
		if (updateFunc != null)
		{
			updateFunc();
		}
		// The zero check skips writing _pos when there is nothing to move.
		if (m_v_pos.x != 0f || m_v_pos.y != 0f || m_v_pos.z != 0f)
		{
			_pos += m_v_pos * GameMain.frameDeltaMul;
		}
	}
}
