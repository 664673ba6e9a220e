//------------------------------------------------------------------------------
/**
	@file	MCSpendResponse.cs
	@brief	ジェムを使うの答え
*/
//------------------------------------------------------------------------------
public class MCSpendResponse
{
	public int code;	// サーバーの答えのコード(Server.ErrorCode)
	/// <summary>
	/// mc and sc hold the paid and free gem counts in the answer.
	/// </summary>
	public int mc;
	public int sc;
}
