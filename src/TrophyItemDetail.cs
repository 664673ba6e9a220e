using System.Collections.Generic;

//------------------------------------------------------------------------------
/**
	@file	TrophyItemDetail.cs
	@brief	トロフィー交換の品1つの中身(入っている道具の種類と数)。
			種類の番号はショップの品(ShopItemDetail.ItemKind)と同じ並び
*/
//------------------------------------------------------------------------------
public class TrophyItemDetail
{
	// 品に入る道具の種類
	public enum ItemKind
	{
		NONE = 0,
		WAVE_BOMB,
		TAP_BOMB2,
		RAINBOW,
		ADD_SCORE,
		SKILL_CHARGE,
		SELECT_ONE,
		SELECT_COLLECT,
		COLOR_CRUSH,
		BLOCK_CRUSH,
		MUGEN_HEART15,
		MUGEN_HEART30,
		MUGEN_HEART60,
		PAIR_MAKER,
		ALL_CRUSH,
		GROWUP,
		PREMIUM_TICKET,
		PREMIUM_SUB_TICKET,
	}

	// 入っている道具と数
	public Dictionary<ItemKind, int> BundleItems = new Dictionary<ItemKind, int>();
}
