//------------------------------------------------------------------------------
/**
	@file	SCRewardSetRequest.cs
	@brief	サブ通貨の報酬の受取(/sub-currency/reward/set)の要求
*/
//------------------------------------------------------------------------------
public class SCRewardSetRequest
{
	public string udid;	// 端末の識別子
	public string uniq_id;	// 認証用の識別子
	public int uuid;	// ユーザー
	public int bhiveid;
	/// <summary>
	/// Has the same fields as the reward check request; here rewardid names the reward to receive.
	/// </summary>
	public int rewardid;
}
