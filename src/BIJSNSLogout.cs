//---------------------------------------------------------------------------
/**
 *	@file	BIJSNSLogout.cs
 *	@brief	SNS の画面から戻った時にログアウトされていたか(プラグインの応答から作る)
 */
//---------------------------------------------------------------------------
public class BIJSNSLogout : IBIJSNSLogout
{
	public bool Logout { get; set; }

	/// <summary>
	/// Wraps a single flag that tells the caller whether the session was logged out.
	/// </summary>
	public BIJSNSLogout(bool logout)
	{
		Logout = logout;
	}
}
