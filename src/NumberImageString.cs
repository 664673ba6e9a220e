/*
 * Draws a non-negative integer as a row of digit sprites, one sprite per place, with the ones
 * digit on the right. Init builds the sprites and works out the largest value that fits. SetNum
 * clamps the value, picks each digit's image (directly, or through EffectNumSprite when bouncing
 * is on), hides leading zeros and calls Layout. SetPitch and SetKerning change the step between
 * digits and re-run Layout, which places the visible digits against the chosen pivot.
 */
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	NumberImageString.cs
	@brief	数字表示クラス(画像表示)。桁ごとのスプライトを右から左へ並べる
*/
//------------------------------------------------------------------------------
public class NumberImageString : MonoBehaviour
{
	// 桁画像の既定の幅(スケール前)
	private static float ImageWidth = 34;
	// 既定の 0から9までの画像名テーブル(HUDアトラス)
	private static string[] DefaultNumTbl = { "35", "26", "27", "28", "29", "30", "31", "32", "33", "34" };

	/// <summary>
	/// Index 0 is the ones digit, index 1 the tens, and so on. mJelly uses the same indexing and is
	/// filled only when mUseJelly is set.
	/// </summary>
	private UISprite[]			mNum;
	private EffectNumSprite[]	mJelly;
	private string[]			mNumTbl;
	private int					mKeta;
	/// <summary>
	/// Largest value that can be shown, 10^keta - 1; any larger input displays this value instead.
	/// </summary>
	private int					mMaxNum;
	private int					mCurrentNum;
	private float				mScale;
	private bool				mUseJelly;
	private bool				mZeroPadding;
	private UIWidget.Pivot		mPivot;
	// 0 より大きければ桁の間隔をこの値にする
	private float				mPitch = 0f;
	// 既定の間隔に足す値
	private float				mKerning = 0f;

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="keta">桁数(超える値は最大値で表示)</param>
	/// <param name="num">表示する数</param>
	/// <param name="depth">深さ</param>
	/// <param name="scale">桁スプライトのスケール</param>
	/// <param name="pivot">並べる基準</param>
	/// <param name="useJelly">桁が変わる時に弾ませるか</param>
	/// <param name="atlas">アトラス</param>
	/// <param name="zeroPadding">上位桁の0も表示するか</param>
	/// <param name="numTbl">0から9の画像名(並べて渡してもよい)。null か空なら既定</param>
	public void Init(int keta, int num, int depth, float scale, UIWidget.Pivot pivot, bool useJelly, JALTAROImage atlas, bool zeroPadding = false, params string[] numTbl)
	{
		mKeta = keta;
		mScale = scale;
		mPivot = pivot;
		mUseJelly = useJelly;
		mZeroPadding = zeroPadding;
		// The table is indexed by digit 0 to 9, so a table passed by the caller needs at least ten
		// names.
		mNumTbl = (numTbl != null && numTbl.Length > 0) ? numTbl : DefaultNumTbl;

		mNum = new UISprite[keta];
		mJelly = new EffectNumSprite[keta];
		mMaxNum = 1;
		for (int i = 0; i < keta; i++)
		{
			mNum[i] = Util.CreateSprite("Num", gameObject, atlas);
			Util.SetSpriteInfo(mNum[i], mNumTbl[0], depth, Vector3.zero, new Vector3(scale, scale, 1), false);
			if (useJelly)
			{
				mJelly[i] = mNum[i].gameObject.AddComponent<EffectNumSprite>();
				mJelly[i].SetImageNameTable(mNumTbl);
				mJelly[i].SetBaseScale(scale);
				mJelly[i].SetNum(0);
			}
			mMaxNum *= 10;
		}
		// 3桁なら 999 まで
		mMaxNum -= 1;
		// Runs the first digit assignment and layout so the starting value shows at once.
		SetNum(num);
	}

	/// <summary>
	/// 表示する数を設定する
	/// </summary>
	public void SetNum(int num)
	{
		if (mNum == null)
		{
			return;
		}
		// Clamped to 0..mMaxNum: with three digits, 1234 shows as 999 and -5 shows as 0.
		int work = Mathf.Max(0, Mathf.Min(num, mMaxNum));
		mCurrentNum = work;
		// Peels off digits from the ones place. For 50 with three digits, i=0 sees work 50 and
		// shows 0, i=1 sees 5 and shows 5, and i=2 sees 0, so it is hidden unless zero padding is
		// on.
		for (int i = 0; i < mKeta; i++)
		{
			// 1の位は常に表示、上位桁の0はゼロ埋めの時だけ表示
			mNum[i].enabled = (i == 0) || (work != 0) || mZeroPadding;
			if (mUseJelly)
			{
				mJelly[i].ChangeNum(work % 10, 1.5f, true, true);
			}
			else
			{
				Util.SetSpriteImageName(mNum[i], mNumTbl[work % 10], new Vector3(mScale, mScale, 1), false);
			}
			work /= 10;
		}
		// Layout must come after visibility is set, because its positions depend on how many
		// digits are visible.
		Layout();
	}

	public int GetNum()
	{
		return mCurrentNum;
	}

	/// <summary>
	/// 桁の間隔を指定する
	/// </summary>
	public void SetPitch(float pitch)
	{
		mPitch = pitch;
		Layout();
	}

	/// <summary>
	/// 既定の桁の間隔に足す値を指定する
	/// </summary>
	public void SetKerning(float kerning)
	{
		mKerning = kerning;
		Layout();
	}

	public void SetLocalPosition(float x, float y)
	{
		transform.localPosition = new Vector3(x, y, transform.localPosition.z);
	}

	public void SetLocalScale(float scale)
	{
		transform.localScale = new Vector3(scale, scale, 1f);
	}

	/// <summary>
	/// 表示中の桁の幅の合計
	/// </summary>
	public float GetWidth()
	{
		// Before Init, mKeta is 0, so this returns 0.
		return VisibleCount() * GetStep();
	}

	private float GetStep()
	{
		// A positive pitch replaces the computed step. Otherwise step = 34 * scale + kerning, so
		// scale 0.5 with kerning -2 gives 15.
		if (mPitch > 0f)
		{
			return mPitch;
		}
		return ImageWidth * mScale + mKerning;
	}

	private int VisibleCount()
	{
		int count = 0;
		for (int i = 0; i < mKeta; i++)
		{
			if (mNum[i].enabled)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// 1の位から左へ並べる。基準は表示中の桁の中央・左端・右端
	/// </summary>
	private void Layout()
	{
		if (mNum == null)
		{
			return;
		}
		// Positions are digit centres. With two visible digits and a step of 34, Left puts the
		// ones at 51 and the tens at 17, so the row starts at x=0. Right puts them at -17 and -51,
		// so the row ends at 0. The default centres them at 17 and -17.
		float w = GetStep();
		int keta = VisibleCount();
		float posx;
		switch (mPivot)
		{
		case UIWidget.Pivot.Left:
			posx = keta * w - w / 2;
			break;
		case UIWidget.Pivot.Right:
			posx = -w / 2;
			break;
		default:
			posx = keta * w / 2 - w / 2;
			break;
		}
		// Hidden digits are still placed, further left, but they do not count toward the pivot or
		// the width.
		for (int i = 0; i < mKeta; i++)
		{
			mNum[i].transform.localPosition = new Vector3(posx, 0f, 0f);
			posx -= w;
		}
	}
}
