/*
 * Builds one atlas sprite as a child in Init and lets its pixel size be set. Enabling or disabling
 * this object toggles that child to match, and does nothing before Init.
 */
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	FixedSprite.cs
	@brief	アトラスのスプライト1枚を決まった大きさで出す(スキル演出の目隠しの帯など)
*/
//------------------------------------------------------------------------------
public class FixedSprite : MonoBehaviour
{
	private UISprite mSprite;

	/**	a_key の名のスプライトを a_pos に置く	*/
	public void Init(string a_key, string a_spriteName, Vector3 a_pos, JALTAROImage a_atlas)
	{
		mSprite = Util.CreateSprite(a_key, gameObject, a_atlas);
		Util.SetSpriteInfo(mSprite, a_spriteName, 0, Vector3.zero, Vector3.one, false);
		transform.localPosition = a_pos;
	}

	/**	大きさ(ピクセル)に倍率を掛けて変える	*/
	public void ChangeSpriteSize(Vector2 a_size, Vector2 a_scale)
	{
		// Example: size 100x20 with scale 1.5x2 gives 150x40; fractions are cut off by the int
		// cast.
		mSprite.SetDimensions((int)(a_size.x * a_scale.x), (int)(a_size.y * a_scale.y));
	}

	public void OnEnable()
	{
		if (mSprite != null)
		{
			NGUITools.SetActive(mSprite.gameObject, true);
		}
	}

	public void OnDisable()
	{
		if (mSprite != null)
		{
			NGUITools.SetActive(mSprite.gameObject, false);
		}
	}
}
