//------------------------------------------------------------------------------
/**
	@file	ITierData.cs
	@brief	課金の商品1つの値段の情報(購入の記録と売上の送信に使う)。
*/
//------------------------------------------------------------------------------
public interface ITierData
{
	// 商品の番号(PItem.KIND の値)
	int ItemNo { get; }
	// ストアの商品ID
	string ItemID { get; }
	// 値段
	double Cost { get; }
	// 値段の通貨("JPY" など)
	string CurrencyCode { get; }
}
