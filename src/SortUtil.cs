//------------------------------------------------------------------------------
/**
	@file	SortUtil.cs
	@brief	キャラクター一覧の並べ方と、その並べ方を選ぶボタンの絵の名前
*/
//------------------------------------------------------------------------------
public class SortUtil
{
	public enum SORTKIND
	{
		RARE = 0,
		LEVEL,
		SKILLLEVEL,
		HP,
		ATK,
		DEF,
		RECOVER,
		ELEMENT,
		SERIES,
		CHARACTER,
		PARTYCOST,
		AIUEO,
		RECCOMEND,
		NEWER,
	}

	// 並べ方のボタンの絵の名前(例: RARE は LC_button_sort_rare)
	public static string GetBtnKey(SORTKIND kind)
	{
		// ToLowerInvariant keeps the key independent of the device locale; SKILLLEVEL gives
		// LC_button_sort_skilllevel, so renaming a member changes the sprite name it needs.
		return "LC_button_sort_" + kind.ToString().ToLowerInvariant();
	}
}
