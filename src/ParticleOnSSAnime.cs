/*
 * Holds a particle prefab instance as a child. After Play, it keeps this object at a follow
 * target's world position, raised by an offset, while counting toward a lifetime. When the
 * lifetime passes, it stops and calls the destroy callback once; it does not destroy itself.
 */
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	ParticleOnSSAnime.cs
	@brief	SpriteStudio アニメの部品の位置にパーティクルを出す。寿命が来ると終了を伝える
*/
//------------------------------------------------------------------------------
public class ParticleOnSSAnime : MonoBehaviour
{
	public delegate void OnEmitterDestroy();

	protected SsSprite mSprite;
	protected GameObject mFollow;
	protected float mOffset;
	protected float mLifeTime;
	protected float mTime;
	protected bool mPlaying;
	protected OnEmitterDestroy mDestroyCallback;
	protected GameObject mParticle;

	/// <summary>
	/// a_sprite の a_partName の部品に a_path のパーティクルを付ける。a_lifeTime 秒で終わる
	/// </summary>
	public void Init(SsSprite a_sprite, string a_path, float a_lifeTime, string a_partName, GameObject a_follow, float a_offset)
	{
		mSprite = a_sprite;
		mFollow = a_follow;
		mOffset = a_offset;
		mLifeTime = a_lifeTime;
		GameObject prefab = Resources.Load<GameObject>(a_path);
		// A missing prefab leaves mParticle null, but the timer and callback still run.
		if (prefab != null)
		{
			mParticle = (GameObject)Instantiate(prefab);
			mParticle.transform.parent = transform;
		}
	}

	public void SetEmitterDestroyCallback(OnEmitterDestroy a_callback)
	{
		mDestroyCallback = a_callback;
	}

	public void Play()
	{
		// Resets the elapsed time, so Play can be called again after the callback.
		mTime = 0.0f;
		mPlaying = true;
	}

	protected virtual void Update()
	{
		if (!mPlaying)
		{
			return;
		}
		if (mFollow != null)
		{
			// The offset is added on the world Y axis only.
			transform.position = mFollow.transform.position + new Vector3(0.0f, mOffset, 0.0f);
		}
		mTime += Time.deltaTime;
		if (mTime >= mLifeTime)
		{
			mPlaying = false;
			if (mDestroyCallback != null)
			{
				mDestroyCallback();
			}
		}
	}
}
