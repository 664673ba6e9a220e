using System.IO;
using System.Text;

//---------------------------------------------------------------------------
/**
 *	@file	JALTAROFileBinaryWriter.cs
 *	@brief	ファイルへ書き込む JALTAROBinaryWriter
 */
//---------------------------------------------------------------------------
public class JALTAROFileBinaryWriter : JALTAROBinaryWriter
{
	/**	指定されたパスのファイルを新規に書き込みで開きます	*/
	public JALTAROFileBinaryWriter(string path)
		: this(path, Encoding.UTF8, false, true)
	{
	}

	/**
	 *	@param	append	true なら末尾に追記、false なら作り直す
	 *	@param	mkdir	ディレクトリを作成するかどうか
	 */
	public JALTAROFileBinaryWriter(string path, Encoding encoding, bool append, bool mkdir)
	{
		mPath = path;
		string dir = System.IO.Path.GetDirectoryName(mPath);
		// The folder is made only when mkdir is set. A bare file name has no directory part.
		if (mkdir && !string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
		{
			Directory.CreateDirectory(dir);
		}
		// Create truncates an existing file, and Append keeps its content. The encoding matters
		// only for BinaryWriter's own string writes, since WriteUTF encodes UTF-8 itself.
		FileStream fs = new FileStream(mPath, append ? FileMode.Append : FileMode.Create, FileAccess.Write);
		Writer = new BinaryWriter(fs, encoding);
	}
}
