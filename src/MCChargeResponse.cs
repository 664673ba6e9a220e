//------------------------------------------------------------------------------
/**
	@file	MCChargeResponse.cs
	@brief	有償ジェムの購入の反映の答え
*/
//------------------------------------------------------------------------------
public class MCChargeResponse
{
	public int code;	// サーバーの答えのコード(Server.ErrorCode)
	/// <summary>
	/// mc and sc hold the paid and free gem counts in the answer.
	/// </summary>
	public int mc;
	public int sc;
}
