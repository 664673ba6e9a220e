//------------------------------------------------------------------------------
/**
	@file	CampaignChargeRequest.cs
	@brief	課金キャンペーンの購入の反映(/currency/campaign/charge)の要求
*/
//------------------------------------------------------------------------------
public class CampaignChargeRequest
{
	public string udid;	// 端末の識別子
	public string uniq_id;	// 認証用の識別子
	public int uuid;	// ユーザー
	public int bhiveid;
	public int iap_campaign_id;
	/// <summary>
	/// Kept as long so the seconds count cannot overflow an int.
	/// </summary>
	public long purchase_time;	// 購入の時刻(UNIX 時間)
}
