using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	PartsChangedSprite.cs
	@brief	パーツの絵を差し替えた SS アニメを1つ持つ。アトラスを決めてから ChangeAnime でアニメを替える。
			mPlayCount 回(0 は繰り返し)再生する
*/
//------------------------------------------------------------------------------
public class PartsChangedSprite : MonoBehaviour
{
	public SsSprite _sprite;

	/**	差し替えの絵のアトラス	*/
	public JALTAROImage Atlas;

	/**	再生の回数(0 は繰り返し)	*/
	public int mPlayCount
	{
		// PlayCount is kept on the sprite, so use it only after Awake has found or added the
		// sprite.
		get { return _sprite.PlayCount; }
		set { _sprite.PlayCount = value; }
	}

	protected string mAnimeKey;

	protected virtual void Awake()
	{
		_sprite = GetComponent<SsSprite>();
		if (_sprite == null)
		{
			_sprite = gameObject.AddComponent<SsSprite>();
		}
	}

	//------------------------------------------------------------------------------
	/**
		@brief	アニメを a_animeKey にして a_cpi のパーツを Atlas の絵に差し替える。
				a_force でなければ同じアニメの時は何もしない
	*/
	//------------------------------------------------------------------------------
	public bool ChangeAnime(string a_animeKey, CHANGE_PART_INFO[] a_cpi, bool a_force)
	{
		if (!a_force && a_animeKey == mAnimeKey)
		{
			return false;
		}
		// The key is stored even when loading fails, so the same key is not loaded again without
		// a_force.
		mAnimeKey = a_animeKey;
		SsAnimation anime = null;
		ResSsAnimation res = ResourceManager.LoadSsAnimation(a_animeKey);
		if (res != null)
		{
			anime = res.SsAnime;
		}
		// Parts are changed only when Atlas is already set, so set Atlas before calling.
		if (anime != null && a_cpi != null && Atlas != null)
		{
			OneShotAnime.ChangeParts(anime, a_cpi, Atlas);
		}
		// A failed load leaves the sprite with no animation. Playback is not started here.
		_sprite.Animation = anime;
		return true;
	}

	// 位置(ワールド)の x と y を替える(z はそのまま)
	public void SetPosition(float a_x, float a_y)
	{
		transform.position = new Vector3(a_x, a_y, transform.position.z);
	}
}
