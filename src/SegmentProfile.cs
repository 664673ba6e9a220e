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
		if (IAPSaleList == null)
		{
			return null;
		}
		for (int i = 0; i < IAPSaleList.Count; i++)
		{
			if (IAPSaleList[i] != null && IAPSaleList[i].IapName == a_iapName)
			{
				return IAPSaleList[i];
			}
		}
		return null;
	}
}
