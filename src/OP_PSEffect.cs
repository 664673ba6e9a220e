using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	OP_PSEffect.cs
	@brief	PSEffect のオブジェクトプール。戻されたエフェクトを非表示で持ち、
			同じ種類の生成で再利用する
*/
//------------------------------------------------------------------------------
public class OP_PSEffect
{
	private List<PSEffect> mFree = new List<PSEffect>();

	public OP_PSEffect()
	{
	}

	/// <summary>
	/// 同じ種類の空きを返す。無ければnull
	/// </summary>
	public PSEffect GetObject(PSEffect.KIND a_kind)
	{
		for (int i = 0; i < mFree.Count; i++)
		{
			PSEffect ps = mFree[i];
			if (ps == null)
			{
				mFree.RemoveAt(i);
				i--;
				continue;
			}
			if (ps.kind == a_kind)
			{
				mFree.RemoveAt(i);
				ps.gameObject.SetActive(true);
				return ps;
			}
		}
		return null;
	}

	/// <summary>
	/// 非表示にしてプールへ戻す
	/// </summary>
	public bool ReturnObject(GameObject a_go)
	{
		PSEffect ps = a_go.GetComponent<PSEffect>();
		if (ps == null)
		{
			return false;
		}
		a_go.SetActive(false);
		if (!mFree.Contains(ps))
		{
			mFree.Add(ps);
		}
		return true;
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
