/*
 * A component that creates one mark sprite under its GameObject in Init and later shows or hides
 * it through SetAttentionEnable.
 */
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	Attention.cs
	@brief	ボタンに付ける注意マーク(「!」など)。SetAttentionEnable で出し入れする
*/
//------------------------------------------------------------------------------
public class Attention : MonoBehaviour
{
	private UISprite mSprite;

	//------------------------------------------------------------------------------
	/**
		@brief	初期化。a_atlas の a_spriteName を a_pos に a_scale で置く
	*/
	//------------------------------------------------------------------------------
	public void Init(float a_scale, int a_depth, Vector3 a_pos, JALTAROImage a_atlas, string a_spriteName)
	{
		mSprite = Util.CreateSprite("AttentionMark", base.gameObject, a_atlas);
		// Scales x and y only; z stays 1.
		Util.SetSpriteInfo(mSprite, a_spriteName, a_depth, a_pos, new Vector3(a_scale, a_scale, 1f), false);
	}

	public void SetAttentionEnable(bool a_enable)
	{
		// Before Init runs there is no sprite, so the call is ignored rather than failing.
		if (mSprite != null)
		{
			NGUITools.SetActive(mSprite.gameObject, a_enable);
		}
	}
}
