//------------------------------------------------------------------------------
/**
	@file	BirthdayGetRequest.cs
	@brief	誕生日の照会(/user/birthday)の要求
*/
//------------------------------------------------------------------------------
public class BirthdayGetRequest
{
	/// <summary>
	/// These four identity fields appear in every request class here.
	/// </summary>
	public string udid;	// 端末の識別子
	public string uniq_id;	// 認証用の識別子
	public int uuid;	// ユーザー
	public int bhiveid;
}
