/*
 * Base behaviour for an object driven by one SsSprite. Awake finds or adds the sprite, subclasses
 * override the empty Unity hooks, and CleanupAnimation detaches the current animation along with
 * the materials swapped in for it.
 */
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	ScSpriteObject.cs
	@brief	SpriteStudio のスプライト(SsSprite)を1つ持つオブジェクトの基底
*/
//------------------------------------------------------------------------------
public class ScSpriteObject : LocalTransformObject
{
	public SsSprite _sprite;

	// ローカル回転の Z
	public float _zrot
	{
		get { return transform.localEulerAngles.z; }
		set { transform.SetLocalEulerAnglesZ(value); }
	}

	/// <summary>
	/// A subclass that overrides Awake must call this base version, or _sprite stays unset.
	/// </summary>
	public virtual void Awake()
	{
		// 同じオブジェクトの SsSprite を使う。無ければ付ける
		_sprite = GetComponent<SsSprite>();
		if (_sprite == null)
		{
			_sprite = gameObject.AddComponent<SsSprite>();
		}
	}

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
	}

	public virtual void OnDestroy()
	{
	}

	/// <summary>
	/// 差し替えたマテリアルを戻してアニメーションを外す
	/// </summary>
	protected virtual void CleanupAnimation()
	{
		if (_sprite == null)
		{
			return;
		}
		SsPart[] parts = _sprite.GetParts();
		if (parts != null)
		{
			for (int i = 0; i < parts.Length; ++i)
			{
				parts[i].RevertChangedMaterial();
			}
		}
		if (_sprite._materials != null)
		{
			// Clears each slot but keeps the array and its length.
			for (int i = 0; i < _sprite._materials.Length; ++i)
			{
				_sprite._materials[i] = null;
			}
		}
		_sprite.Animation = null;
	}
}
