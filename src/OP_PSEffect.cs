/*
 * Pools PSEffect objects and matches them by kind. ClearObject destroys only what is in the free
 * list, not effects still in use.
 */
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	OP_PSEffect.cs
	@brief	PSEffect のオブジェクトプール。戻されたエフェクトを非表示で持ち、
			同じ種類の生成で再利用する
*/
//------------------------------------------------------------------------------
public class OP_PSEffect : OP_PSBase<PSEffect>
{
	/// <summary>
	/// 同じ種類の空きを返す。無ければnull
	/// </summary>
	public PSEffect GetObject(PSEffect.KIND a_kind)
	{
		// Gives the first pooled effect of the same kind, already reactivated. Null means the
		// caller must create one, as PSEffect.Make does.
		return TakeObject(ps => ps.kind == a_kind);
	}

	/// <summary>
	/// 持っているエフェクトを全て破棄する
	/// </summary>
	public void ClearObject()
	{
		for (int i = 0; i < mFree.Count; i++)
		{
			if (mFree[i] != null)
			{
				Object.Destroy(mFree[i].gameObject);
			}
		}
		mFree.Clear();
	}
}
