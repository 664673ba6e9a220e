using System.IO;

//---------------------------------------------------------------------------
/**
 *	@file	JALTAROFileBinaryReader.cs
 *	@brief	ファイルから読み込む JALTAROBinaryReader
 */
//---------------------------------------------------------------------------
public class JALTAROFileBinaryReader : JALTAROBinaryReader
{
	/**	指定されたパスのファイルを読み取り専用で開きます	*/
	public JALTAROFileBinaryReader(string path)
	{
		mPath = path;
		// FileShare.Read lets others read the file but not write to it while it is open. A missing
		// file throws.
		Reader = new BinaryReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read));
	}
}
