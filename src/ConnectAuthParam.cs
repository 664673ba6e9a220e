//------------------------------------------------------------------------------
/**
	@file	ConnectAuthParam.cs
	@brief	認証の通信の取り決め。データがほかの端末へ引き継がれていた時
			(GameMain.mUserAuthTransfered)に、ダイアログが閉じた後で呼ぶコールバックの型を持つ。
*/
//------------------------------------------------------------------------------
public class ConnectAuthParam
{
	/// <summary>
	/// Takes no arguments and returns nothing. The handler decides what runs once the transfer
	/// notice dialog has closed.
	/// </summary>
	public delegate void OnUserTransferedHandler();
}
