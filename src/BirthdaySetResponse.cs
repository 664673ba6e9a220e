//------------------------------------------------------------------------------
/**
	@file	BirthdaySetResponse.cs
	@brief	誕生日の登録の答え
*/
//------------------------------------------------------------------------------
public class BirthdaySetResponse
{
	/// <summary>
	/// Only a result code comes back; the birthday is not echoed in this response.
	/// </summary>
	public int code;	// サーバーの答えのコード(Server.ErrorCode)
}
