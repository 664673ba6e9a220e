using System.IO;
using System.Text;

//---------------------------------------------------------------------------
/**
 *	@file	JALTAROEncryptDataWriter.cs
 *	@brief	データフォルダへ暗号化して書く JALTAROBinaryWriter。
 *			Close まではメモリに溜め、Close で暗号化して一度に書き出す。
 */
//---------------------------------------------------------------------------
public class JALTAROEncryptDataWriter : JALTAROBinaryWriter
{
	private MemoryStream mStream;

	/**	path はデータフォルダからの相対パス（絶対パスならそのまま）	*/
	public JALTAROEncryptDataWriter(string path)
		: this(path, Encoding.UTF8, true)
	{
	}

	public JALTAROEncryptDataWriter(string path, Encoding encoding, bool mkdir)
	{
		mPath = System.IO.Path.Combine(JALTARODataBinaryReader.GetBasePath(), path);
		string dir = System.IO.Path.GetDirectoryName(mPath);
		// The folder is made only when mkdir is set. GetDirectoryName gives an empty result for a
		// bare file name.
		if (mkdir && !string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
		{
			Directory.CreateDirectory(dir);
		}
		mStream = new MemoryStream();
		Writer = new BinaryWriter(mStream, encoding);
	}

	/**	暗号化してファイルに保存し、閉じる	*/
	public override void Close()
	{
		// base.Close flushes the BinaryWriter into mStream first, so ToArray sees every byte
		// written.
		base.Close();
		if (mStream != null)
		{
			byte[] enc = CryptUtils.EncryptRJ128(mStream.ToArray());
			// mStream is cleared before the file write, so a second Close does not encrypt or
			// write again.
			mStream = null;
			File.WriteAllBytes(mPath, enc);
		}
	}
}
