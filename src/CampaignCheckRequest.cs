//------------------------------------------------------------------------------
/**
	@file	CampaignCheckRequest.cs
	@brief	課金キャンペーンの確認(/currency/campaign/check)の要求
*/
//------------------------------------------------------------------------------
public class CampaignCheckRequest
{
	/// <summary>
	/// Same identity fields as the other currency requests, plus two flags.
	/// </summary>
	public string udid;	// 端末の識別子
	public string uniq_id;	// 認証用の識別子
	public int uuid;	// ユーザー
	public int bhiveid;
	public int is_tutorial_clear;	// 1/0
	/// <summary>
	/// Like is_tutorial_clear, this is an integer flag rather than a bool, so the field is sent as
	/// a number.
	/// </summary>
	public int is_debug;	// 1/0
}
