/*
 * Shows an SsSprite on the same GameObject through an NGUI widget. The Ss property finds or adds
 * the SsSprite on first use and hooks its finish callback, and the playback members simply forward
 * to it. Setting Animation rebuilds the UISsPart wrappers from the sprite's parts. When playback
 * finishes, AnimationFinished is called and then the object is destroyed if DestroyAtEnd is set.
 */
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	UISsSprite.cs
	@brief	NGUI のウィジェットとして表示する SpriteStudio アニメーション。
			再生は同じオブジェクトの SsSprite が行う
*/
//------------------------------------------------------------------------------
public class UISsSprite : UIWidget
{
	public delegate void AnimationCallback(UISsSprite sprite);

	// 最後の再生が終わった時に1度呼ばれる
	public AnimationCallback AnimationFinished;

	// 再生が終わったらオブジェクトを破棄するか
	public bool DestroyAtEnd = false;

	private SsSprite	mSs;
	private UISsPart[]	mParts = new UISsPart[0];

	// 再生を受け持つ SsSprite
	private SsSprite Ss
	{
		get
		{
			if (mSs == null)
			{
				mSs = gameObject.GetComponent<SsSprite>();
				if (mSs == null)
				{
					mSs = gameObject.AddComponent<SsSprite>();
				}
				// Hooked once, when first found; this assignment replaces any finish callback the
				// SsSprite already had.
				mSs.AnimationFinished = OnSsAnimationFinished;
			}
			return mSs;
		}
	}

	public SsAnimation Animation
	{
		get { return Ss.Animation; }
		set
		{
			Ss.Animation = value;
			SsPart[] parts = Ss.GetParts();
			// Until Animation is set, GetParts returns the empty array.
			mParts = new UISsPart[parts.Length];
			for (int i = 0; i < parts.Length; i++)
			{
				mParts[i] = new UISsPart(parts[i]);
			}
		}
	}

	// 再生回数。0 はループ
	public int PlayCount
	{
		get { return Ss.PlayCount; }
		set { Ss.PlayCount = value; }
	}

	public float AnimFrame
	{
		get { return Ss.AnimFrame; }
		set { Ss.AnimFrame = value; }
	}

	public Material[] _materials
	{
		get { return Ss._materials; }
	}

	public void Play()
	{
		Ss.Play();
	}

	public void Pause()
	{
		Ss.Pause();
	}

	public bool IsPlaying()
	{
		return Ss.IsPlaying();
	}

	public bool IsAnimationFinished()
	{
		return Ss.IsAnimationFinished();
	}

	public UISsPart[] GetParts()
	{
		return mParts;
	}

	private void OnSsAnimationFinished(SsSprite a_sprite)
	{
		if (AnimationFinished != null)
		{
			AnimationFinished(this);
		}
		if (DestroyAtEnd)
		{
			Destroy(gameObject);
		}
	}
}
