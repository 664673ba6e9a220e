//------------------------------------------------------------------------------
/**
	@file	DebugCampaignUnsetResponse.cs
	@brief	[DEBUG] 課金キャンペーンの記録の消去の答え
*/
//------------------------------------------------------------------------------
public class DebugCampaignUnsetResponse
{
	/// <summary>
	/// This is the reply's only field, so success or failure must be judged from this value alone.
	/// </summary>
	public int code;	// サーバーの答えのコード(Server.ErrorCode)
}
