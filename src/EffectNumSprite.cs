/*
 * Shows one digit by picking the sprite name at index mNum in a table, and can make it bounce.
 * ChangeNum jumps the scale to base times the bounce factor, and Update shrinks it back over
 * JELLY_TIME. mNum starts at -1, and any number outside the table leaves the sprite unchanged.
 */
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	EffectNumSprite.cs
	@brief	数字1桁のスプライト。数が変わる時に拡大から元の大きさへ弾ませる
*/
//------------------------------------------------------------------------------
public class EffectNumSprite : MonoBehaviour
{
	// 弾む時間(秒)
	private const float JELLY_TIME = 0.2f;

	private UISprite	mSprite;
	private string[]	mImageNameTable;
	private float		mBaseScale = 1f;
	private float		mJellyScale = 1f;
	private float		mTime = 0f;
	private int			mNum = -1;

	void Awake()
	{
		mSprite = GetComponent<UISprite>();
	}

	public void SetImageNameTable(string[] a_table)
	{
		mImageNameTable = a_table;
		// Reapplies the current number, so the table may be set before or after the number.
		ApplyImage();
	}

	public void SetBaseScale(float a_scale)
	{
		mBaseScale = a_scale;
		transform.localScale = new Vector3(a_scale, a_scale, 1f);
	}

	/// <summary>
	/// 演出なしで数を設定する
	/// </summary>
	public void SetNum(int a_num)
	{
		mNum = a_num;
		mTime = 0f;
		transform.localScale = new Vector3(mBaseScale, mBaseScale, 1f);
		ApplyImage();
	}

	public int GetNum()
	{
		return mNum;
	}

	/// <summary>
	/// 数を変える
	/// </summary>
	/// <param name="a_num">数(0から9)</param>
	/// <param name="a_jellyScale">弾む時の最大倍率</param>
	/// <param name="a_jelly">弾ませるか</param>
	/// <param name="a_onlyChanged">数が同じなら何もしない</param>
	public void ChangeNum(int a_num, float a_jellyScale, bool a_jelly, bool a_onlyChanged)
	{
		if (a_onlyChanged && a_num == mNum)
		{
			return;
		}
		mNum = a_num;
		ApplyImage();
		// Without the bounce, a bounce already running keeps going, because mTime is left as it
		// is.
		if (a_jelly)
		{
			mJellyScale = a_jellyScale;
			mTime = JELLY_TIME;
			float s = mBaseScale * mJellyScale;
			transform.localScale = new Vector3(s, s, 1f);
		}
	}

	void Update()
	{
		if (mTime <= 0f)
		{
			return;
		}
		mTime -= Time.deltaTime;
		if (mTime < 0f)
		{
			mTime = 0f;
		}
		// 拡大率から等倍へ線形に戻す
		float rate = mTime / JELLY_TIME;
		// Example: with base 2 and bounce 1.5 the scale is 3 right after the change; with 0.1 s
		// left the rate is 0.5, giving 2.5; at zero it is back to 2.
		float s = mBaseScale * Mathf.Lerp(1f, mJellyScale, rate);
		transform.localScale = new Vector3(s, s, 1f);
	}

	private void ApplyImage()
	{
		if (mSprite == null)
		{
			mSprite = GetComponent<UISprite>();
		}
		if (mSprite == null || mImageNameTable == null || mNum < 0 || mNum >= mImageNameTable.Length)
		{
			return;
		}
		mSprite.spriteName = mImageNameTable[mNum];
	}
}
