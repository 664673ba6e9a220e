//---------------------------------------------------------------------------
/**
 *	@file	JALTAROLog.cs
 *	@brief	ログ出力
 */
//---------------------------------------------------------------------------
public class JALTAROLog
{
	/**	エラーログ	*/
	public static void E(string a_text)
	{
		UnityEngine.Debug.LogError(a_text);
	}

	/**	エラーログ(例外の内容を添える)	*/
	public static void E(string a_text, System.Exception a_e)
	{
		// The exception is added through its ToString, which includes the type, message and stack
		// trace.
		UnityEngine.Debug.LogError(a_text + " " + a_e);
	}

	/**	警告ログ	*/
	public static void W(string a_text)
	{
		UnityEngine.Debug.LogWarning(a_text);
	}

	/**	情報ログ	*/
	public static void I(string a_text)
	{
		UnityEngine.Debug.Log(a_text);
	}

	/**	デバッグログ	*/
	public static void D(string a_text)
	{
		// Debug and information logs go to the same Debug.Log, with no separate level.
		UnityEngine.Debug.Log(a_text);
	}
}
