//------------------------------------------------------------------------------
/**
	@file	SCDebugSetResponse.cs
	@brief	[DEBUG] サブ通貨の付与の答え
*/
//------------------------------------------------------------------------------
public class SCDebugSetResponse
{
	/// <summary>
	/// Only a result code comes back, with no updated balance.
	/// </summary>
	public int code;	// サーバーの答えのコード(Server.ErrorCode)
}
