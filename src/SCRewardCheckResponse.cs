//------------------------------------------------------------------------------
/**
	@file	SCRewardCheckResponse.cs
	@brief	サブ通貨の報酬の未受取分の確認の答え
*/
//------------------------------------------------------------------------------
public class SCRewardCheckResponse
{
	public int code;	// サーバーの答えのコード(Server.ErrorCode)
	/// <summary>
	/// Paired with code in the same answer; it counts what remains unreceived for the requested
	/// rewardid.
	/// </summary>
	public int count;	// 未受取の数
}
