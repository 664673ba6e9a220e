//---------------------------------------------------------------------------
/**
 *	@file	JALTAROUnity.cs
 *	@brief	端末ごとの機能の窓口
 */
//---------------------------------------------------------------------------
public class JALTAROUnity
{
	/**	書き込みできるデータフォルダ	*/
	public static string getDataPath()
	{
		return UnityEngine.Application.persistentDataPath;
	}
}
