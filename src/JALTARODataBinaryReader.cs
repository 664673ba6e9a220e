//---------------------------------------------------------------------------
/**
 *	@file	JALTARODataBinaryReader.cs
 *	@brief	データフォルダ（Application.persistentDataPath）のファイルを読む JALTAROBinaryReader
 */
//---------------------------------------------------------------------------
public class JALTARODataBinaryReader : JALTAROFileBinaryReader
{
	/**	a_filename はデータフォルダからの相対パス（絶対パスならそのまま）	*/
	public JALTARODataBinaryReader(string a_filename)
		: base(System.IO.Path.Combine(GetBasePath(), a_filename))
	{
	}

	/**	データフォルダ	*/
	public static string GetBasePath()
	{
		// Path.Combine keeps a rooted a_filename unchanged, so absolute paths skip the data
		// folder.
		return UnityEngine.Application.persistentDataPath;
	}
}
