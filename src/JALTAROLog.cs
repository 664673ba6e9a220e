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
}
