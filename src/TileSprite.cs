/*
 * Plays an SS animation on this tile's sprite after swapping named parts for sprites from Atlas,
 * and reports whether the animation was found.
 */
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	TileSprite.cs
	@brief	パズルのタイル1つの SS アニメ。パーツの絵を Atlas のスプライトに差し替えて再生する
*/
//------------------------------------------------------------------------------
public class TileSprite : ScSpriteObject
{
	// 差し替える絵のアトラス
	public JALTAROImage Atlas;

	/**	アニメを差し替えて再生する(loop なら繰り返し、でなければ a_playCount 回)。終わると a_callback	*/
	public bool ChangeAnime(string a_animeKey, CHANGE_PART_INFO[] a_cpi, bool loop, int a_playCount, SsSprite.AnimationCallback a_callback)
	{
		ResSsAnimation res = ResourceManager.LoadSsAnimation(a_animeKey);
		SsAnimation anime = (res != null) ? res.SsAnime : null;
		// Parts are swapped only when the animation, the part list and Atlas are all present;
		// otherwise the animation plays unchanged.
		if (anime != null && a_cpi != null && Atlas != null)
		{
			OneShotAnime.ChangeParts(anime, a_cpi, Atlas);
		}
		CleanupAnimation();
		_sprite.Animation = anime;
		// A loop maps to PlayCount 0, and a_playCount is then ignored.
		_sprite.PlayCount = loop ? 0 : a_playCount;
		_sprite.AnimationFinished = a_callback;
		_sprite.Play();
		return anime != null;
	}
}
