/*
 * Plays an SS animation like OneShotAnime, but sets the sprite's PlayCount to 0 after the base
 * setup, so it repeats until its GameObject is destroyed.
 */
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	LoopAnime.cs
	@brief	SSアニメを繰り返し再生し続ける(止めるには GameObject を破棄する)
*/
//------------------------------------------------------------------------------
public class LoopAnime : OneShotAnime
{
	protected override void Awake()
	{
		base.Awake();
		// 0 は無限に繰り返す
		_sprite.PlayCount = 0;
	}
}
