using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	OP_PSSoul.cs
	@brief	PSSoul のオブジェクトプール。戻された魂を非表示で持ち、
			同じ種類の生成で再利用する
*/
//------------------------------------------------------------------------------
public class OP_PSSoul
{
	private List<PSSoul> mFree = new List<PSSoul>();

	public OP_PSSoul()
	{
	}

	/// <summary>
	/// 同じ種類の空きを初期化して返す。無ければnull
	/// </summary>
	public PSSoul GetObject(PSSoul.KIND a_kind)
	{
		for (int i = 0; i < mFree.Count; i++)
		{
			PSSoul ps = mFree[i];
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
				ps.Reset();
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
		PSSoul ps = a_go.GetComponent<PSSoul>();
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

}
