//------------------------------------------------------------------------------
/**
	@file	SCRewardCheckRequest.cs
	@brief	サブ通貨の報酬の未受取分の確認(/sub-currency/reward/check)の要求
*/
//------------------------------------------------------------------------------
public class SCRewardCheckRequest
{
	public string udid;	// 端末の識別子
	public string uniq_id;	// 認証用の識別子
	public int uuid;	// ユーザー
	public int bhiveid;
	/// <summary>
	/// The reward whose unreceived count is asked for; the reward set request carries the same
	/// field.
	/// </summary>
	public int rewardid;
}
