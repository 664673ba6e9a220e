/*
 * A OneShotAnime subclass for skill cut-ins that carries the character and its atlas, exposes the
 * inherited mAtlas as a property and adds a one-argument ChangeAnime.
 */
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	AdvSkillCutinEffect.cs
	@brief	スキル発動時のキャラクターのカットインアニメ。
			キャラクターのアトラス(mCharacterAtlas)の絵で再生する。終了は _sprite で見る
*/
//------------------------------------------------------------------------------
public class AdvSkillCutinEffect : OneShotAnime
{
	public AdvCharacter mAdvCharacter;
	public JALTAROImage mCharacterAtlas;

	// パーツ差し替えに使うアトラス
	public JALTAROImage Atlas
	{
		get { return mAtlas; }
		set { mAtlas = value; }
	}

	// アニメを替えて最初から再生する
	public void ChangeAnime(string a_animeKey)
	{
		ChangeAnime(a_animeKey, null, true);
	}
}
