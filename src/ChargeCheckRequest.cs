//------------------------------------------------------------------------------
/**
	@file	ChargeCheckRequest.cs
	@brief	購入してよいかの確認(/currency/charge/check)の要求
*/
//------------------------------------------------------------------------------
public class ChargeCheckRequest
{
	/// <summary>
	/// Same identity fields as the other requests; only iapid is added.
	/// </summary>
	public string udid;	// 端末の識別子
	public string uniq_id;	// 認証用の識別子
	public int uuid;	// ユーザー
	public int bhiveid;
	public int iapid;	// 買う商品
}
