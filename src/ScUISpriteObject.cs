/*
 * Follows the same pattern as ScSpriteObject for UISsSprite. Awake finds or adds the sprite, and
 * CleanupAnimation reverts each part's material, empties the material slots and drops the
 * animation.
 */
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	ScUISpriteObject.cs
	@brief	NGUI 上の SpriteStudio スプライト(UISsSprite)を1つ持つオブジェクトの基底
*/
//------------------------------------------------------------------------------
public class ScUISpriteObject : LocalTransformObject
{
	public UISsSprite _sprite;

	public virtual void Awake()
	{
		// 同じオブジェクトの UISsSprite を使う。無ければ付ける
		_sprite = GetComponent<UISsSprite>();
		// Reusing an existing component keeps a single UISsSprite on the object instead of adding
		// a second one.
		if (_sprite == null)
		{
			_sprite = gameObject.AddComponent<UISsSprite>();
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
		UISsPart[] parts = _sprite.GetParts();
		if (parts != null)
		{
			for (int i = 0; i < parts.Length; ++i)
			{
				// Parts are reverted first, and the animation is cleared only at the end.
				parts[i].RevertChangedMaterial();
			}
		}
		if (_sprite._materials != null)
		{
			for (int i = 0; i < _sprite._materials.Length; ++i)
			{
				_sprite._materials[i] = null;
			}
		}
		_sprite.Animation = null;
	}
}
