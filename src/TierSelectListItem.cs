//------------------------------------------------------------------------------
/**
	@file	TierSelectListItem.cs
	@brief	課金ダイアログの商品一覧の1行。
*/
//------------------------------------------------------------------------------
public class TierSelectListItem : SMVerticalListItem
{
	public bool enable;
	public Prime31.GoogleSkuInfo googleSkuInfo;
	public PItem pItem;
	public string price = string.Empty;
	public string name = string.Empty;
	public string amount = string.Empty;
	public CampaignSaleEntry mCampaignSaleEntry;

	// 販売の表示順(ShowId の小さい順)に並べる
	public static int CompareByShowId(TierSelectListItem a, TierSelectListItem b)
	{
		// An item without a campaign entry counts as ShowId 0 and sorts before any positive
		// ShowId; for example, ShowId 2 against no entry returns a positive value.
		int sa = (a.mCampaignSaleEntry != null) ? a.mCampaignSaleEntry.ShowId : 0;
		int sb = (b.mCampaignSaleEntry != null) ? b.mCampaignSaleEntry.ShowId : 0;
		return sa.CompareTo(sb);
	}
}
