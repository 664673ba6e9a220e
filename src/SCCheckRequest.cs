//------------------------------------------------------------------------------
/**
	@file	SCCheckRequest.cs
	@brief	サブ通貨の未反映分の確認(/sub-currency/check)の要求
*/
//------------------------------------------------------------------------------
public class SCCheckRequest
{
	/// <summary>
	/// These identity fields are the same as in the other sub-currency requests.
	/// </summary>
	public string udid;	// 端末の識別子
	public string uniq_id;	// 認証用の識別子
	public int uuid;	// ユーザー
	public int bhiveid;
}
