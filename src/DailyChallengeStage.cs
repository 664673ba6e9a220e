/*
 * Holds one daily challenge sheet as two arrays that Unity serializes, stage numbers and reward
 * IDs, paired by index. Both getters return -1 rather than throwing when the array is missing or
 * the index is out of range.
 */
using System;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	DailyChallengeStage.cs
	@brief	デイリーチャレンジのシート1枚(DailyChallengeSheet の項目)。
			並ぶステージの番号と、各ステージの報酬(DailyChallengeRewardListSetting の ID)
*/
//------------------------------------------------------------------------------
[Serializable]
public sealed class DailyChallengeStage
{
	[SerializeField]
	int[] mStageNo;
	[SerializeField]
	int[] mRewardID;

	/**	シートに並ぶステージの数	*/
	public int Count
	{
		// Count follows mStageNo only, so when mRewardID is shorter, GetRewardID returns -1 for
		// the extra indexes.
		get { return mStageNo != null ? mStageNo.Length : 0; }
	}

	/**	a_index 番目(0から)のステージ番号。無ければ -1	*/
	public int GetStageNo(int a_index)
	{
		return (mStageNo != null && a_index >= 0 && a_index < mStageNo.Length) ? mStageNo[a_index] : -1;
	}

	/**	a_index 番目(0から)のステージの報酬 ID。無ければ -1	*/
	public int GetRewardID(int a_index)
	{
		return (mRewardID != null && a_index >= 0 && a_index < mRewardID.Length) ? mRewardID[a_index] : -1;
	}
}
