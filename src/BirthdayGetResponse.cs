//------------------------------------------------------------------------------
/**
	@file	BirthdayGetResponse.cs
	@brief	誕生日の照会の答え
*/
//------------------------------------------------------------------------------
public class BirthdayGetResponse
{
	public int code;	// サーバーの答えのコード(Server.ErrorCode)
	/// <summary>
	/// Check for empty before parsing this with the yyyyMMdd format.
	/// </summary>
	public string birthday;	// 誕生日 "yyyyMMdd"。未登録なら空
}
