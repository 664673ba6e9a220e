/*
 * Reply to the campaign check: a result code, the IDs of the campaigns open now, and a
 * CampaignData entry for each sale.
 */
using System.Collections.Generic;

//------------------------------------------------------------------------------
/**
	@file	CampaignCheckResponse.cs
	@brief	課金キャンペーンの確認の答え
*/
//------------------------------------------------------------------------------
public class CampaignCheckResponse
{
	public int code;	// サーバーの答えのコード(Server.ErrorCode)
	public List<int> campaigns;	// 今受けられるキャンペーンの番号
	public List<CampaignData> campaign_data;	// そのセールの中身
}
