//------------------------------------------------------------------------------
/**
	@file	CampaignChargeResponse.cs
	@brief	課金キャンペーンの購入の反映の答え
*/
//------------------------------------------------------------------------------
public class CampaignChargeResponse
{
	/// <summary>
	/// Only a code comes back; nothing else about the charge is returned.
	/// </summary>
	public int code;	// サーバーの答えのコード(Server.ErrorCode)
}
