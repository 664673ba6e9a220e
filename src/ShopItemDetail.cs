/*
 * Describes what one shop item contains as a map from item kind to count, filled from the binary
 * table by deserialize. The booster queries cast Def.BOOSTER_KIND straight to ItemKind, so the two
 * enums' numbers must stay aligned.
 */
using System.Collections.Generic;

//------------------------------------------------------------------------------
/**
	@file	ShopItemDetail.cs
	@brief	ショップの商品1つの中身(入っている道具の種類と数)。
			種類の番号はブースター(Def.BOOSTER_KIND)と同じ並びで、その後に成長の素とチケットが続く。
*/
//------------------------------------------------------------------------------
public class ShopItemDetail
{
	// 商品に入る道具の種類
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

	// 入っている道具と数(チケットは数ではなく報酬の番号)
	public Dictionary<ItemKind, int> BundleItems = new Dictionary<ItemKind, int>();

	// 成長の素の数(無ければ 0)
	public int GROWUP
	{
		get
		{
			int num;
			// A missing GROWUP entry reads as 0 instead of throwing.
			return BundleItems.TryGetValue(ItemKind.GROWUP, out num) ? num : 0;
		}
	}

	// ブースター a_kind が入っているか
	public bool IsBoosterInclude(Def.BOOSTER_KIND a_kind)
	{
		int num;
		// An entry whose count is 0 or less counts as not included.
		return BundleItems.TryGetValue((ItemKind)a_kind, out num) && num > 0;
	}

	// ハート無制限 a_kind の商品か
	public bool IsMugenHeart(Def.BOOSTER_KIND a_kind)
	{
		// Only kinds listed in Def.MugenHeartLimitTimeData qualify, so a kind with no time entry
		// returns false even when it is bundled.
		if (!Def.MugenHeartLimitTimeData.ContainsKey(a_kind))
		{
			return false;
		}
		return IsBoosterInclude(a_kind);
	}

	// 中身を読む(数、道具ごとに 種類, 数)
	public void deserialize(JALTAROBinaryReader stream)
	{
		int num = stream.ReadInt();
		for (int i = 0; i < num; i++)
		{
			ItemKind kind = (ItemKind)stream.ReadInt();
			// Assigning by key means a kind repeated in the data keeps only its last value.
			BundleItems[kind] = stream.ReadInt();
		}
	}
}
