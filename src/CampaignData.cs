//------------------------------------------------------------------------------
/**
	@file	CampaignData.cs
	@brief	期間限定のジェムのセール1件(キャンペーンの番号とグループ、ストアの商品、期間、バナー)。
			GameMain の GetCampaign* が番号から引く。
*/
//------------------------------------------------------------------------------
public class CampaignData
{
	// キャンペーンの番号とグループ
	public int CampaignID;
	/// <summary>
	/// The strings below start empty, so they are not null unless null is assigned.
	/// </summary>
	public int GroupID;
	// ストアの商品名(PurchaseManager の商品)
	public string IapName = string.Empty;
	// 終わりの時刻(UNIX 時間)
	public long EndTime;
	// バナーの絵の URL
	public string ImageURL = string.Empty;
}
