//------------------------------------------------------------------------------
/**
	@file	MCChargeRequest.cs
	@brief	有償ジェムの購入の反映(/currency/charge)の要求。レシートをサーバーで確かめる
*/
//------------------------------------------------------------------------------
public class MCChargeRequest
{
	public string udid;	// 端末の識別子
	public string uniq_id;	// 認証用の識別子
	public int uuid;	// ユーザー
	public int bhiveid;
	public int series;	// 今のシリーズ
	public int lvl;	// 今のレベル
	public int mc;	// 有償ジェム
	public int sc;	// 無償ジェム
	public int tgt_series;	// 最後に遊んだシリーズ
	public int tgt_stage;	// 最後に遊んだステージ
	public string api_version;
	public int iapid;
	/// <summary>
	/// price_currency_code, price and formatted_price together describe the price of the purchase:
	/// a currency code, the amount, and a string for display.
	/// </summary>
	public string price_currency_code;
	public double price;
	public string formatted_price;
	/// <summary>
	/// The store receipt that the server checks before it applies the charge.
	/// </summary>
	public MCReceipt receipt;
	public int place;	// 購入した場所(ServerIAP.BuyGemPlace)
}
