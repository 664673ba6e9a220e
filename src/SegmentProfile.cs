/*
 * Holds the per-segment settings and answers two lookups. GetShopLimitedTime finds a shop item's
 * sale entry by shop ID, and GetIAPSale finds a store product's sale entry by name; each returns
 * the first match or null.
 */
using System.Collections.Generic;

//------------------------------------------------------------------------------
/**
	@file	SegmentProfile.cs
	@brief	ユーザーの区分ごとの設定(サーバーのセグメント情報)。
			課金の商品ごとの販売設定(IAPSaleList)を持つ。GameMain.SegmentProfile で取得する。
*/
//------------------------------------------------------------------------------
public class SegmentProfile
{
	// 課金の商品ごとの販売設定
	public List<CampaignSaleEntry> IAPSaleList = new List<CampaignSaleEntry>();

	// 期間・回数を限って売るショップの商品と、購入ダイアログのバナーの置き場所
	public List<ShopLimitedTime> ShopItemList = new List<ShopLimitedTime>();
	/// <summary>
	/// Starts as an empty string rather than null.
	/// </summary>
	public string ShopDialogBannerBaseURL = string.Empty;
	// コンティニューで買う商品(ショップの商品の番号。続けた回数で引き、最後を超えたら最後のもの)
	public List<int> ContinueItemList = new List<int>();
	// ラビリンスのダブルアップチャンスの商品(ショップの商品の番号)
	public int LabyrinthBonusItemID = 0;
	// ジェムでロードブロックを開ける商品(ショップの商品の番号)
	public int RoadBlockItem = 0;
	// チャンスの設定(無ければ null。null ならチャンスは期間で絞らない)
	public List<ChanceInfo> ChanceList = null;

	// 商品 a_shopItemId の販売設定。なければ null
	public ShopLimitedTime GetShopLimitedTime(int a_shopItemId)
	{
		// A linear scan, so with duplicate IDs the earliest entry wins.
		for (int i = 0; i < ShopItemList.Count; i++)
		{
			if (ShopItemList[i].ShopItemID == a_shopItemId)
			{
				return ShopItemList[i];
			}
		}
		return null;
	}

	//--- アドベンチャーのおすすめの期間(UNIX 時間) ---
	public class AdvRecSetting
	{
		public long StartTime { get; set; }
		public long EndTime { get; set; }
	}
	// 無ければ null
	public AdvRecSetting AdvRecSettings = null;

	// ストアの商品IDの販売設定。なければ null
	public CampaignSaleEntry GetIAPSale(string a_iapName)
	{
		// A null list gives null instead of throwing.
		if (IAPSaleList == null)
		{
			return null;
		}
		for (int i = 0; i < IAPSaleList.Count; i++)
		{
			// Null entries are skipped, and names are compared with case-sensitive ordinal
			// equality.
			if (IAPSaleList[i] != null && IAPSaleList[i].IapName == a_iapName)
			{
				return IAPSaleList[i];
			}
		}
		return null;
	}
}
