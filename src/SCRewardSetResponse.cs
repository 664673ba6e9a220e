//------------------------------------------------------------------------------
/**
	@file	SCRewardSetResponse.cs
	@brief	サブ通貨の報酬の受取の答え
*/
//------------------------------------------------------------------------------
public class SCRewardSetResponse
{
	/// <summary>
	/// Only a result code comes back, with no count or item data.
	/// </summary>
	public int code;	// サーバーの答えのコード(Server.ErrorCode)
}
