/*
 * Works like OneShotAnime, except that when auto-destroy is set the end of the animation
 * deactivates the object instead of destroying it, so a pool can reactivate it.
 */
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	OneShotAnime_ER.cs
	@brief	オブジェクトプール(OP_OneShotAnime_ER)用のワンショットアニメ。
			終了時は破棄せず非表示にしてプールへ戻せる状態にする
*/
//------------------------------------------------------------------------------
public class OneShotAnime_ER : OneShotAnime
{
	protected override void OnAnimationFinished(SsSprite a_sprite)
	{
		mFinished = true;
		if (mCallback != null)
		{
			mCallback(a_sprite);
		}
		if (mAutoDestroy)
		{
			// The base handler is not called, so this replaces its Destroy.
			gameObject.SetActive(false);
		}
	}
}
