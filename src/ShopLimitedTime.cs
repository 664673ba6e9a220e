//------------------------------------------------------------------------------
/**
	@file	ShopLimitedTime.cs
	@brief	期間・回数を限って売る商品の設定(SegmentProfile.ShopItemList の1件)。
*/
//------------------------------------------------------------------------------
public class ShopLimitedTime
{
	// 商品の番号(ShopItemData.Index)
	public int ShopItemID { get; set; }
	// 何回目の販売か
	public int ShopCount { get; set; }
	// 買える残りの回数(0 なら制限なし)
	public int ShopItemLimit { get; set; }
	// 販売の開始と終わり(UNIX 時間、0 なら無し)
	public double StartTime { get; set; }
	/// <summary>
	/// Uses the same UNIX time scale as StartTime, so the two compare directly; zero in either
	/// means no bound on that side.
	/// </summary>
	public double EndTime { get; set; }
	// セールの帯の絵の番号
	public int SaleBannerID { get; set; }
	// 購入ダイアログのバナーのファイル名(無ければ空)
	public string SaleDialogBannerURL { get; set; }
}
