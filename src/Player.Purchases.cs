/*
 * Player members for adventure progress and shop purchases: the furthest adventure stage index,
 * adding bought boosters into the saved booster counts, and a purchase counter kept per item and
 * per sale.
 */
using System.Collections.Generic;

//---------------------------------------------------------------------------
/**
 *	@file	Player.Purchases.cs
 *	@brief	プレイヤーのうちショップの分: ジェムで買った商品を持ち物にし、買った回数を覚える
 */
//---------------------------------------------------------------------------
public partial class Player
{
	/**	アドベンチャーで進んだ一番先のステージ(AdvStageData.index、遊んでいなければ 0)	*/
	public int AdvLastStage
	{
		get
		{
			int last = 0;
			if (AdvSaveData != null)
			{
				// The highest key wins; the result is 0 when there is no save data or no stage
				// entries.
				foreach (int index in AdvSaveData.AdvStageSaveDatas.Keys)
				{
					last = System.Math.Max(last, index);
				}
			}
			return last;
		}
	}

	/**	買った商品の中身をブースターの所持数に足す(成長の素とチケットはサーバーで受け取る)	*/
	public void BoughtItem(ShopItemDetail a_detail)
	{
		foreach (KeyValuePair<ShopItemDetail.ItemKind, int> bundle in a_detail.BundleItems)
		{
			// Only kinds above NONE up to ALL_CRUSH are taken as boosters. The cast is by numeric
			// value, so ItemKind and BOOSTER_KIND must match across that range.
			if (bundle.Key <= ShopItemDetail.ItemKind.NONE || bundle.Key > ShopItemDetail.ItemKind.ALL_CRUSH)
			{
				continue;
			}
			Def.BOOSTER_KIND kind = (Def.BOOSTER_KIND)bundle.Key;
			Data.BoosterNum[kind] = GetBoosterNum(kind) + bundle.Value;
		}
	}

	/**	商品 a_shopItemId を a_shopCount 回目の販売で買ったことを数える	*/
	public void AddPurchaseItem(int a_shopItemId, int a_shopCount)
	{
		Dictionary<int, int> counts;
		if (!Data.PurchaseItemCount.TryGetValue(a_shopItemId, out counts))
		{
			counts = new Dictionary<int, int>();
			Data.PurchaseItemCount[a_shopItemId] = counts;
		}
		int num;
		counts.TryGetValue(a_shopCount, out num);
		// For example, the first purchase of item 10 in sale 2 stores {10: {2: 1}}, and the next
		// one makes it 2.
		counts[a_shopCount] = num + 1;
	}
}
