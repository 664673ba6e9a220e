//------------------------------------------------------------------------------
/**
	@file	MCCheckResponse.cs
	@brief	ジェムの数の確認の答え
*/
//------------------------------------------------------------------------------
public class MCCheckResponse
{
	public int code;	// サーバーの答えのコード(Server.ErrorCode)
	/// <summary>
	/// mc and sc hold the paid and free gem counts in the answer.
	/// </summary>
	public int mc;
	public int sc;
}
