//------------------------------------------------------------------------------
/**
	@file	ChargeCheckResponse.cs
	@brief	購入してよいかの確認の答え
*/
//------------------------------------------------------------------------------
public class ChargeCheckResponse
{
	public int code;	// サーバーの答えのコード(Server.ErrorCode)
	/// <summary>
	/// Only 1 allows the purchase; limit_result and age_result are separate results.
	/// </summary>
	public int result;	// 1 なら購入してよい
	public int limit_result;	// 1 なら月の上限内
	public int age_result;	// 1 なら年齢の制限内
	public int age_type;	// 0:制限なし 1:16歳未満 2:20歳未満
}
