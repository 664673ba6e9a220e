/*
 * Every access to the inner Dictionary happens inside the same private lock, so calls from
 * different threads never overlap, though a read followed by a write is still two separate locked
 * steps.
 */
using System.Collections.Generic;

//------------------------------------------------------------------------------
/**
	@file	ThreadSafeDictionary.cs
	@brief	ロックして読み書きする Dictionary(通信スレッドと共有するフラグ用)
*/
//------------------------------------------------------------------------------
public class ThreadSafeDictionary<K, V>
{
	private readonly object mLock = new object();
	private readonly Dictionary<K, V> mDict = new Dictionary<K, V>();

	public bool TryGetValue(K key, out V value)
	{
		lock (mLock)
		{
			return mDict.TryGetValue(key, out value);
		}
	}

	public V this[K key]
	{
		get
		{
			lock (mLock)
			{
				return mDict[key];
			}
		}
		set
		{
			lock (mLock)
			{
				mDict[key] = value;
			}
		}
	}
}
