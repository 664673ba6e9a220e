/*
 * Draws an animated sprite on the map or in a dungeon and runs a small state machine on it. Init
 * and ChangeAnime load an animation by key. They can swap parts' texture regions to atlas entries,
 * then restart the animation and refit the BoxCollider. Update replays AnimeKey in a loop whenever
 * a non-looping clip ends. ContainsPoint moves a hit into ON; Update then waits for the touch to
 * be released and records in mCallCallback whether the release was still on the sprite.
 * StartDisappear drives a squash-and-rise effect that deactivates the object and sets the flag
 * DisappearFinished reports.
 */
using System.Collections.Generic;
using UnityEngine;

// =================================================================================
/// <summary>
/// マップやダンジョンに表示されるObject
/// </summary>
/// <remarks>
/// ・描画・アニメーション管理
/// ・タップ判定取得
/// ・タップ時のアニメーション再生・終了後のコールバック
/// </remarks>
// =================================================================================
public class MapEntity : ScSpriteObject
{
	//---------------------------------------------
	// 状態
	//---------------------------------------------
	public enum STATE
	{
		STAY,
		ON,
		OFF,
		WAIT,
		UNLOCK_WAIT,
		DISPPEAR,
	}

	/// <summary>
	/// Holds the current STATE. Each case in Update tells the first frame after a Change apart from
	/// later frames through IsChanged, and mState.Update runs last in every frame.
	/// </summary>
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.STAY);

	// ゲームオブジェクトへの参照
	protected GameMain mGame;
	protected Camera mCamera;

	// アニメーション
	public JALTAROImage mAtlas;
	public string DefaultAnimeKey = string.Empty;	// 後で編集するオブジェクトの元アニメ名
	public string AnimeKey = string.Empty;			// 再生すべきアニメ名
	public string CurrentAnimeKey = string.Empty;	// 現在のアニメ名

	public bool HasTapAnime = false;
	public bool IsLockTapAnime = false;

	/// <summary>
	/// Maps part names in the animation to atlas entry names and is passed to ChangeAnime on every
	/// PlayAnime; null means no part is replaced.
	/// </summary>
	protected Dictionary<string, string> mChangeParts = null;
	/// <summary>
	/// Reapplied to the sprite's localScale after each PlayAnime.
	/// </summary>
	protected Vector3 mScale = Vector3.one;
	protected bool mForceAnimeFinished = false;

	// タップ判定
	protected bool mCallCallback = false;

	// 消失演出
	protected float mDisappearAngle;
	protected bool mDisappearFinish;

	public MapEntity()
		: base()
	{
	}

	public override void Awake()
	{
		base.Awake();
		mGame = GameMain.Instance;
		mCamera = mGame.mCamera;
	}

	public override void Start()
	{
		base.Start();
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
	}

	public override void Update()
	{
		base.Update();
		// Any clip that ends, such as a one-shot _TAP from Celebrate, is followed by AnimeKey
		// looping again.
		if (_sprite.IsAnimationFinished())
		{
			PlayAnime(AnimeKey, true);
		}

		switch (mState.GetStatus())
		{
		case STATE.STAY:
			{
			}
			break;

		case STATE.ON:
			{
				if (mState.IsChanged())
				{
				}
				else
				{
					// Nothing happens until the touch is released, so the release position, not
					// the press, decides mCallCallback.
					if (mGame.mTouchCnd == false)
					{
						Vector3 t_pos = new Vector3(mGame.mTouchPos.x, mGame.mTouchPos.y, 0.0f);
						// Converts the released screen position through the game camera before
						// testing it against the sprite.
						mCallCallback = this._sprite.ContainsPoint(mCamera.ScreenToWorldPoint(t_pos), true);

						mState.Change(STATE.OFF);
					}
				}
			}
			break;

		case STATE.OFF:
			{
				if (mState.IsChanged())
				{
				}
				else
				{
					// OFF lasts one frame after being entered, then returns to STAY.
					mState.Change(STATE.STAY);
				}
			}
			break;

		case STATE.UNLOCK_WAIT:
			{
			}
			break;

		case STATE.DISPPEAR:
			{
				if (mState.IsChanged())
				{
					mDisappearAngle = 0.0f;
				}
				else
				{
					// At 540 degrees per second the angle passes 90 after about 0.17 seconds,
					// roughly ten frames at 60 fps.
					mDisappearAngle += Time.deltaTime * 540.0f;

					// Width shrinks as 1 - sin(angle) and the upward step grows as 30 *
					// sin(angle). At 45 degrees scaleX is about 0.29 and this frame's rise is
					// about 21.2.
					float t_scaleX = 1.0f - Mathf.Sin(mDisappearAngle * Mathf.Deg2Rad);
					float t_rise = Mathf.Sin(mDisappearAngle * Mathf.Deg2Rad) * 30.0f;

					if (mDisappearAngle > 90.0f)
					{
						mDisappearFinish = true;
						t_scaleX = 0.0f;

						// Past 90 degrees the width is forced to 0, the finish flag is set and the
						// GameObject is deactivated.
						NGUITools.SetActive(gameObject, false);
					}

					Vector3 t_scale = gameObject.transform.localScale;
					gameObject.transform.localScale = new Vector3(t_scaleX, t_scale.y, t_scale.z);

					Vector3 t_localPos = gameObject.transform.localPosition;
					// The rise is added to the current position every frame, so the lift
					// accumulates over the effect rather than being an absolute offset.
					gameObject.transform.localPosition = new Vector3(t_localPos.x, t_localPos.y + t_rise, t_localPos.z);
				}
			}
			break;
		}

		mState.Update();
	}

	/// <summary>
	/// Uses _name as both the default and the current key and starts it looping before placing the
	/// sprite at (x, y, z).
	/// </summary>
	public void Init(
		int _counter,
		string _name,
		JALTAROImage atlas,
		float x,
		float y,
		float z,
		Vector3 scale)
	{
		DefaultAnimeKey = _name;
		AnimeKey = _name;
		mAtlas = atlas;
		mScale = scale;

		PlayAnime(AnimeKey, true, false);

		_pos = new Vector3(x, y, z);
	}

	protected virtual void PlayAnime(string animeName, bool loop, bool force = false)
	{
		int t_playCount;
		// playCount 0 loops forever and 1 plays once, matching ChangeAnime's playCount.
		if (loop == true)
		{
			t_playCount = 0;
		}
		else
		{
			t_playCount = 1;
		}

		ChangeAnime(animeName, mChangeParts, force, t_playCount);

		// Scale is set again after each change so a newly assigned animation keeps mScale.
		this._sprite.transform.localScale = mScale;
	}

	/// <summary>
	/// アニメ変更/再生
	/// </summary>
	/// <param name="animePath">変更後アニメ名</param>
	/// <param name="changeParts">パーツ入れ替え情報</param>
	/// <param name="force">同じアニメでも再生し直す</param>
	/// <param name="playCount">再生回数（0でループ）</param>
	public bool ChangeAnime(
		string animePath,
		Dictionary<string, string> changeParts,
		bool force,
		int playCount)
	{
		// Without an atlas nothing changes and false is returned.
		if (mAtlas == null)
		{
			return false;
		}

		SsAnimation anime = ResourceManager.LoadSsAnimation(animePath).SsAnime;
		// A failed load clears the sprite's animation but still returns true, and CurrentAnimeKey
		// keeps its old value.
		if (anime == null)
		{
			this._sprite.Animation = null;
			return true;
		}

		CurrentAnimeKey = animePath;

		// パーツ入れ替えは準備だけ
		if (changeParts != null)
		{
			// Replacement writes UVs and vertices straight into the loaded animation's part data
			// before it is attached. Root parts and parts not named in changeParts are left alone.
			SsPartRes[] parts = anime.PartList;

			for (int i = 0; i < parts.Length; i++)
			{
				if (parts[i].IsRoot == true)
				{
					continue;
				}

				string newPartName;
				if (changeParts.TryGetValue(parts[i].Name, out newPartName) == false)
				{
					continue;
				}

				Vector2 offset;
				Vector2 size;

				offset = mAtlas.GetOffset(newPartName);
				size = mAtlas.GetSize(newPartName);

				float tu = offset.x;
				float tv = offset.y;
				float tw = offset.x + size.x;
				float th = offset.y + size.y;

				// Corners run from offset to offset + size in the order (u, v+h), (u+w, v+h),
				// (u+w, v), (u, v), the same order as the vertices below.
				parts[i].UVs = new Vector2[]{
					new Vector2( tu, th ),
					new Vector2( tw, th ),
					new Vector2( tw, tv ),
					new Vector2( tu, tv )
				};

				Vector4 pad = mAtlas.GetPixelPadding(newPartName);
				Vector2 orgSize = mAtlas.GetPixelSize(newPartName);

				offset = new Vector2(parts[i].OriginX, parts[i].OriginY);
				// The pivot comes from the atlas: half the untrimmed pixel size plus the left and
				// top padding, while the drawn size is the pixel size minus padding on both sides.
				// Example: 100x60 pixels with padding (10,5,10,5) gives pivot (60,35) and size
				// 80x50, so lx = -60, rx = 20, ty = -15 and by = 35.
				offset.x = orgSize.x / 2.0f;
				offset.y = orgSize.y / 2.0f;
				offset.x += pad.x;
				offset.y += pad.y;
				orgSize.x -= (pad.x + pad.z);
				orgSize.y -= (pad.y + pad.w);

				float lx = -offset.x;
				float ty = -(orgSize.y - offset.y);
				float rx = orgSize.x - offset.x;
				float by = offset.y;
				float zz = 0.0f;

				// テクスチャということは、アニメ内のスプライトは等倍のはずだから、直接入れて問題ないはずだよー
				parts[i].OrgVertices = new Vector3[]{
						new Vector3( lx, by, zz ),
						new Vector3( rx, by, zz ),
						new Vector3( rx, ty, zz ),
						new Vector3( lx, ty, zz ),
				};
			}
		}

		// The old animation is cleaned up before the new one is assigned. PlayCount is set after
		// Play, and the finish callback is hooked again for every new animation.
		CleanupAnimation();
		this._sprite.Animation = anime;
		this._sprite.UpdateAlways();
		this._sprite.Play();
		this._sprite.PlayCount = playCount;

		_sprite.AnimationFinished = this.OnAnimationFinished;

		// Collider再設置
		BoxCollider t_collider = gameObject.GetComponent<BoxCollider>();
		// An existing BoxCollider is destroyed immediately and added again so Unity fits the new
		// one to the current mesh. Objects without a collider do not get one.
		if (t_collider != null)
		{
			DestroyImmediate(t_collider);
			t_collider = gameObject.AddComponent<BoxCollider>();
		}

		return true;
	}

	public void Celebrate()
	{
		// Only objects with HasTapAnime play AnimeKey_TAP once; Update then returns them to
		// AnimeKey in a loop.
		if (HasTapAnime == true)
		{
			PlayAnime(AnimeKey + "_TAP", false);
		}
	}

	/// <summary>
	/// Hooked to each new animation's AnimationFinished. It is empty here so subclasses can
	/// override it.
	/// </summary>
	public virtual void OnAnimationFinished(SsSprite sprite)
	{

	}

	//-------------------------------------------------
	// 消失演出
	//-------------------------------------------------
	public void StartDisappear()
	{
		// The flag is cleared before entering DISPPEAR so DisappearFinished reads false until the
		// effect ends.
		mDisappearFinish = false;

		mState.Change(STATE.DISPPEAR);
	}

	public bool DisappearFinished()
	{
		return mDisappearFinish;
	}

	//-------------------------------------------------
	// 色と半透明まわり
	/// <summary>
	/// 表示の色を変更する
	/// </summary>
	/// <param name="col">適用する色</param>
	public virtual void SetColor(Color col)
	{

		// スプライトが利用できなければ何もしない
		if (_sprite == null)
		{
			return;
		}

		// Every vertex color is overwritten, then the array is assigned back to the mesh, which
		// Unity needs before the change shows.
		for (int i = 0; i < _sprite._colors.Length; i++)
		{
			_sprite._colors[i] = col;
		}
		_sprite._mesh.colors = _sprite._colors;
	}

	/// <summary>
	/// 表示のアルファ値を変更する
	/// </summary>	
	/// <param name="a_alpha">適用するアルファ値（0～1）</param>
	public void SetAlpha(float a_alpha)
	{

		// スプライトが利用できなければ何もしない
		if (_sprite == null)
		{
			return;
		}

		SsPart[] parts = _sprite.GetParts();
		for (int i = 0; i < parts.Length; ++i)
		{
			// Alpha is forced part by part, a separate path from SetColor's vertex colors.
			parts[i].ForceAlpha(a_alpha);
		}
	}

	//-------------------------------------------------
	// 地図表示物体＆ダンジョン共通処理
	//-------------------------------------------------
	/// <summary>
	/// 指定した座標が自オブジェクトのタップ範囲内かどうか
	/// </summary>
	public bool ContainsPoint(Vector3 worldPos)
	{
		// Entities without a tap animation never report a hit. A hit moves the state to ON so
		// Update starts waiting for the release.
		if (HasTapAnime == false)
		{
			return false;
		}

		bool contains = _sprite.ContainsPoint(worldPos, true);
		if (contains)
		{
			mState.Change(STATE.ON);
		}
		return contains;
	}
}
