//------------------------------------------------------------------------------
/**
	@file	UserAuthResponse.cs
	@brief	ユーザー認証(GameMain.Network_UserAuth)の答え
*/
//------------------------------------------------------------------------------
public class UserAuthResponse
{
	public int code;		// サーバーの答えのコード(Server.ErrorCode)
	/// <summary>
	/// User identifiers from the answer, kept as received: uuid and hiveid as integers, searchid as
	/// a string.
	/// </summary>
	public int uuid;
	public int hiveid;
	public string searchid;
	public int is_transfered;	// 1 ならデータがほかの端末へ引き継がれた
	public string transfer_id;		// データ引き継ぎの ID とパスワード
	public string transfer_pass;
}
