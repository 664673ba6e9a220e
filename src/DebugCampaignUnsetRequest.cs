//------------------------------------------------------------------------------
/**
	@file	DebugCampaignUnsetRequest.cs
	@brief	[DEBUG] 課金キャンペーンの記録の消去(/currency/campaign/unset)の要求
*/
//------------------------------------------------------------------------------
public class DebugCampaignUnsetRequest
{
	/// <summary>
	/// A plain data holder; nothing here checks that the identifiers are set.
	/// </summary>
	public string udid;	// 端末の識別子
	public string uniq_id;	// 認証用の識別子
	public int uuid;	// ユーザー
	public int bhiveid;
}
