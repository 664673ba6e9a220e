//------------------------------------------------------------------------------
/**
	@file	MCCheckRequest.cs
	@brief	ジェムの数の確認(/currency/check)の要求
*/
//------------------------------------------------------------------------------
public class MCCheckRequest
{
	public string udid;	// 端末の識別子
	public string uniq_id;	// 認証用の識別子
	public int uuid;	// ユーザー
	public int bhiveid;
}
