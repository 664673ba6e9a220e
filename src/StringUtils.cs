/*
 * Small static helpers; ForEach runs an action on each element of a sequence in order.
 */
using System;
using System.Collections.Generic;

//------------------------------------------------------------------------------
/**
	@file	StringUtils.cs
	@brief	列の要素ごとに処理を呼ぶなどの小さな道具
*/
//------------------------------------------------------------------------------
public class StringUtils
{
	// 列の要素を順に action に渡す
	public static void ForEach<T>(IEnumerable<T> source, Action<T> action)
	{
		// A null sequence or null action counts as nothing to do instead of throwing.
		if (source == null || action == null)
		{
			return;
		}
		foreach (T item in source)
		{
			action(item);
		}
	}
}
