//------------------------------------------------------------------------------
/**
	@file	BirthdaySetRequest.cs
	@brief	誕生日の登録(/user/birthday/register)の要求
*/
//------------------------------------------------------------------------------
public class BirthdaySetRequest
{
	public string udid;	// 端末の識別子
	public string uniq_id;	// 認証用の識別子
	public int uuid;	// ユーザー
	public int bhiveid;
	/// <summary>
	/// Same eight-character format the birthday lookup returns.
	/// </summary>
	public string birthday;	// 誕生日 "yyyyMMdd"
}
