using System;

//------------------------------------------------------------------------------
/**
	@file	EnumHelper.cs
	@brief	列挙型の変換
*/
//------------------------------------------------------------------------------
public class EnumHelper
{
	// 数値(または列挙値)を列挙型 T に変換する
	public static T FromObject<T>(object value)
	{
		// Numbers without a matching member still convert. A non-enum T or a non-integral value
		// throws.
		return (T)Enum.ToObject(typeof(T), value);
	}
}
