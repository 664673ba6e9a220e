/*
 * Shows how many items are still needed, the target count minus the collected count clamped to
 * 0..99, as an image number. Both counts are stored, so the one-argument SetNum reuses the last
 * target.
 */
using UnityEngine;

/// <summary>
/// 数字表示クラス.
/// 画像表示Ver
/// 必要数の表示が100以上になる時、99表示に変更する。
/// </summary>
public class CollectImageString2 : NumberImageString
{
	/// <summary>
	/// 目標回収数
	/// </summary>
	private int mTargetNum = 0;

	/// <summary>
	/// 確認の回収数
	/// </summary>
	private int mCollectNum = 0;


	private int CalculateNum(int targetNum, int collectNum)
	{
		mTargetNum = targetNum;
		mCollectNum = collectNum;

		// Target 150 with 20 collected gives 130, shown as 99; collecting more than the target
		// gives 0.
		int resultNum = Mathf.Max( 0, Mathf.Min(mTargetNum - mCollectNum, 99));
		return resultNum;
	}

	public int GetCurrentNum()
	{
		// Recomputes from the stored counts only.
		return CalculateNum(mTargetNum, mCollectNum);
	}

	public bool IsNumZero()
	{
		return GetCurrentNum() == 0;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="depth">深さ</param>
	public void Init(int targetNum, int collectNum, int depth, float scale, JALTAROImage atlas)
	{
		int currentNum = CalculateNum(targetNum, collectNum);
		Init(3, currentNum, depth, scale, UIWidget.Pivot.Center, false, atlas, false);
	}

	/// <summary>
	/// 文字数の設定
	/// </summary>
	/// <param name="collectNum">数</param>
	public void SetNum(int collectNum)
	{
		// Before any Init or two-argument SetNum, the stored target is 0, so this always shows 0.
		SetNum(mTargetNum, collectNum);
	}

	/// <summary>
	/// 文字数の設定
	/// </summary>
	/// <param name="collectNum">数</param>
	public void SetNum(int targetNum, int collectNum)
	{
		int currentNum = CalculateNum(targetNum, collectNum);
		base.SetNum(currentNum);
	}

	public int GetTargetNum()
	{
		return mTargetNum;
	}

	public int GetCollectNum()
	{
		return mCollectNum;
	}
}
