//------------------------------------------------------------------------------
/**
	@file	ConnectResult.cs
	@brief	ConnectBase の1回の通信の結果。ConnectInstance の終了コールバックに一覧で渡る。
*/
//------------------------------------------------------------------------------
public class ConnectResult
{
	/// <summary>
	/// Any value other than None makes ConnectBase treat the request as failed and ConnectInstance
	/// stop the sequence.
	/// </summary>
	public enum ERROR_TYPE
	{
		None = 0,
		Error,			// 通信の失敗
		Maintenance,	// メンテナンス中
		Transfered,		// データがほかの端末へ引き継がれた
	}

	public ERROR_TYPE ErrorType { get; private set; }
	/// <summary>
	/// Carries the server's error code alongside the broad error type.
	/// </summary>
	public Server.ErrorCode Code { get; private set; }

	public ConnectResult(ERROR_TYPE a_type, Server.ErrorCode a_code)
	{
		ErrorType = a_type;
		Code = a_code;
	}
}
