//------------------------------------------------------------------------------
/**
	@file	UserUniqueID.cs
	@brief	データ引き継ぎに使う ID とパスワード(GameMain.mUserUniqueID)
*/
//------------------------------------------------------------------------------
public class UserUniqueID
{
	// 引き継ぎ ID
	public string TransferId;
	// 引き継ぎパスワード(16 文字)
	public string TransferPass;
}
