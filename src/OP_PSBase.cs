/*
 * Keeps inactive PSBase-derived objects for reuse. ReturnObject deactivates an object and adds its
 * component to a free list. TakeObject hands back and reactivates the first free entry that passes
 * a predicate, and subclasses wrap it with a match on their own kind.
 */
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	OP_PSBase.cs
	@brief	PSBase のオブジェクトプールの基底。戻されたものを非表示で持ち、
			同じ種類の生成で再利用する
*/
//------------------------------------------------------------------------------
public class OP_PSBase<T> where T : PSBase
{
	protected List<T> mFree = new List<T>();

	/// <summary>
	/// a_match に合う空きを表示して返す。無ければnull
	/// </summary>
	protected T TakeObject(System.Predicate<T> a_match)
	{
		for (int i = 0; i < mFree.Count; i++)
		{
			T ps = mFree[i];
			// Entries whose objects were destroyed while pooled compare equal to null and are
			// dropped; i-- keeps the next entry from being skipped.
			if (ps == null)
			{
				mFree.RemoveAt(i);
				i--;
				continue;
			}
			if (a_match(ps))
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
		T ps = a_go.GetComponent<T>();
		if (ps == null)
		{
			// An object without a T component is left active and is not pooled.
			return false;
		}
		a_go.SetActive(false);
		// The Contains check stops an object returned twice from being handed out twice.
		if (!mFree.Contains(ps))
		{
			mFree.Add(ps);
		}
		return true;
	}
}
