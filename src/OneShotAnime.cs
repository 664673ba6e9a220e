/*
 * Wraps an SsSprite to play one animation and report when it ends. Init places the object, stores
 * the atlas, delay, callback and auto-destroy flag, then calls ChangeAnime. ChangeAnime loads the
 * animation by key, can swap part images through ChangeParts, and starts playback unless a delay
 * is pending. Update counts the delay down, starts playback when it runs out, and treats a missing
 * animation as finished. OnAnimationFinished is also hooked to the sprite; it calls the callback
 * and may destroy the object.
 */
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	OneShotAnime.cs
	@brief	SSアニメを決まった回数(既定は1回)再生し、終わったらコールバックを呼ぶ。
			自動破棄なら終了時に自分を破棄する
*/
//------------------------------------------------------------------------------
public class OneShotAnime : MonoBehaviour
{
	public SsSprite _sprite;

	protected JALTAROImage					mAtlas;
	protected string						mAnimeKey;
	protected bool							mAutoDestroy;
	protected float							mDelay;
	protected bool							mFinished;
	protected SsSprite.AnimationCallback	mCallback;

	protected virtual void Awake()
	{
		_sprite = GetComponent<SsSprite>();
		// Adds an SsSprite when the object has none, so _sprite is always set after Awake.
		if (_sprite == null)
		{
			_sprite = gameObject.AddComponent<SsSprite>();
		}
		// 再生開始は Init/Play で行う
		_sprite.PlayAtStart = false;
		_sprite.PlayCount = 1;
	}

	/// <summary>
	/// 初期化して再生を始める(遅延があれば遅延後)
	/// </summary>
	/// <param name="a_animeKey">SSアニメのキー</param>
	/// <param name="a_pos">ローカル位置</param>
	/// <param name="a_scale">ローカルスケール</param>
	/// <param name="a_rotZ">Z回転(度)</param>
	/// <param name="a_delay">再生開始までの秒数</param>
	/// <param name="a_cpi">パーツ差し替え情報(無ければnull)</param>
	/// <param name="a_atlas">差し替え画像のアトラス</param>
	/// <param name="a_autoDestroy">終了時に破棄するか</param>
	/// <param name="a_callback">終了時コールバック</param>
	public void Init(string a_animeKey, Vector3 a_pos, Vector3 a_scale, float a_rotZ, float a_delay,
		CHANGE_PART_INFO[] a_cpi, JALTAROImage a_atlas, bool a_autoDestroy, SsSprite.AnimationCallback a_callback)
	{
		transform.localPosition = a_pos;
		transform.localScale = a_scale;
		transform.localEulerAngles = new Vector3(0f, 0f, a_rotZ);
		mAtlas = a_atlas;
		mAutoDestroy = a_autoDestroy;
		mCallback = a_callback;
		mDelay = a_delay;
		ChangeAnime(a_animeKey, a_cpi, true);
	}

	/// <summary>
	/// アニメを差し替えて最初から再生する。同じアニメは force の時だけ差し替える
	/// </summary>
	public bool ChangeAnime(string a_animeKey, CHANGE_PART_INFO[] a_cpi, bool a_force)
	{
		// An unforced request for the current key changes nothing and returns false; Init always
		// forces.
		if (!a_force && a_animeKey == mAnimeKey)
		{
			return false;
		}
		mAnimeKey = a_animeKey;
		// Cleared so the restarted animation can report its end again.
		mFinished = false;

		SsAnimation anime = null;
		ResSsAnimation res = ResourceManager.LoadSsAnimation(a_animeKey);
		if (res != null)
		{
			anime = res.SsAnime;
		}
		// Part images are swapped only when the animation loaded and both a part list and an atlas
		// were given.
		if (anime != null && a_cpi != null && mAtlas != null)
		{
			ChangeParts(anime, a_cpi, mAtlas);
		}
		_sprite.Animation = anime;
		_sprite.AnimationFinished = OnAnimationFinished;
		// With a delay pending, Update starts playback once the delay runs out.
		if (mDelay <= 0f)
		{
			_sprite.Play();
		}
		return true;
	}

	public void Play()
	{
		// Clearing the delay stops Update from calling Play a second time.
		mDelay = 0f;
		_sprite.Play();
	}

	public void Pause()
	{
		_sprite.Pause();
	}

	/// <summary>
	/// 全パーツの頂点カラーを設定する
	/// </summary>
	public void SetColor(Color a_color)
	{
		// Does nothing when the sprite has no colour array yet.
		if (_sprite._colors == null)
		{
			return;
		}
		for (int i = 0; i < _sprite._colors.Length; i++)
		{
			_sprite._colors[i] = a_color;
		}
		_sprite._colorChanged = true;
	}

	protected virtual void Update()
	{
		if (mDelay > 0f)
		{
			mDelay -= Time.deltaTime;
			if (mDelay <= 0f)
			{
				_sprite.Play();
			}
			return;
		}
		// アニメが無い(読めなかった)時はすぐ終了扱い
		if (!mFinished && _sprite.Animation == null)
		{
			// mFinished limits this to one call for each loaded key.
			OnAnimationFinished(_sprite);
		}
	}

	/// <summary>
	/// 再生終了。コールバックを呼び、自動破棄なら破棄する
	/// </summary>
	protected virtual void OnAnimationFinished(SsSprite a_sprite)
	{
		// Set first so Update does not report a missing animation again.
		mFinished = true;
		if (mCallback != null)
		{
			mCallback(a_sprite);
		}
		if (mAutoDestroy)
		{
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// パーツの UV と頂点をアトラスのスプライトに合わせて書き換える
	/// </summary>
	public static void ChangeParts(SsAnimation a_anime, CHANGE_PART_INFO[] a_cpi, JALTAROImage a_atlas)
	{
		// Lookup by part name. When two entries share a name the later one wins, and entries
		// without a name are ignored.
		Dictionary<string, CHANGE_PART_INFO> dic = new Dictionary<string, CHANGE_PART_INFO>();
		for (int i = 0; i < a_cpi.Length; i++)
		{
			if (a_cpi[i].partName != null)
			{
				dic[a_cpi[i].partName] = a_cpi[i];
			}
		}
		SsPartRes[] parts = a_anime.PartList;
		if (parts == null)
		{
			return;
		}
		for (int i = 0; i < parts.Length; i++)
		{
			CHANGE_PART_INFO info;
			// Root parts, and parts with no entry, keep their own UVs and vertices.
			if (parts[i].IsRoot || !dic.TryGetValue(parts[i].Name, out info))
			{
				continue;
			}
			// UV
			Vector2 offset = a_atlas.GetOffset(info.spriteName);
			Vector2 size = a_atlas.GetSize(info.spriteName);
			float left = offset.x;
			float bottom = offset.y;
			float right = offset.x + size.x;
			float top = offset.y + size.y;
			// UV corners go top-left, top-right, bottom-right, bottom-left, and the vertices below
			// use the same order.
			parts[i].UVs = new Vector2[] { new Vector2(left, top), new Vector2(right, top),
				new Vector2(right, bottom), new Vector2(left, bottom) };

			// 頂点(パディングを除いた見える部分、ピボットは元パーツの原点)
			Vector4 padding = a_atlas.GetPixelPadding(info.spriteName);
			size = a_atlas.GetPixelSize(info.spriteName);
			if (info.enableOffset)
			{
				// With enableOffset, the entry's centerOffset is the pivot instead of the part's
				// origin.
				offset = info.centerOffset;
			}
			else
			{
				offset = new Vector2(parts[i].OriginX, parts[i].OriginY);
				// 1x1 の仮画像ならスプライトの中心をピボットにする
				if (parts[i].PicArea.Right - parts[i].PicArea.Left == 1 &&
					parts[i].PicArea.Bottom - parts[i].PicArea.Top == 1)
				{
					offset.x = size.x / 2;
					offset.y = size.y / 2;
				}
			}
			// Example: pixel size 100x80, padding (4, 2, 6, 8) and origin (50, 40) give offset
			// (54, 42) and size (90, 70), so left is -54, right 36, top 42 and bottom -28.
			offset.x += padding.x;
			offset.y += padding.y;
			size.x -= padding.x + padding.z;
			size.y -= padding.y + padding.w;
			left = -offset.x;
			bottom = -(size.y - offset.y);
			right = size.x - offset.x;
			top = offset.y;
			parts[i].OrgVertices = new Vector3[] { new Vector3(left, top, 0f), new Vector3(right, top, 0f),
				new Vector3(right, bottom, 0f), new Vector3(left, bottom, 0f) };
		}
	}
}
