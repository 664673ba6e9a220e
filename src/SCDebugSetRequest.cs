//------------------------------------------------------------------------------
/**
	@file	SCDebugSetRequest.cs
	@brief	[DEBUG] サブ通貨の付与(/sub-currency/set)の要求
*/
//------------------------------------------------------------------------------
public class SCDebugSetRequest
{
	public string udid;	// 端末の識別子
	public string uniq_id;	// 認証用の識別子
	public int uuid;	// ユーザー
	public int bhiveid;
	/// <summary>
	/// Category, sub_category and itemid together pick the item that the debug grant sets, and
	/// quantity is its amount.
	/// </summary>
	public int category;
	public int sub_category;
	public int itemid;
	public int quantity;
}
