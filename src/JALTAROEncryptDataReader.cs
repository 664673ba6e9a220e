using System.IO;

//---------------------------------------------------------------------------
/**
 *	@file	JALTAROEncryptDataReader.cs
 *	@brief	JALTAROEncryptDataWriter が書いた暗号化データファイルを復号して読む
 */
//---------------------------------------------------------------------------
public class JALTAROEncryptDataReader : JALTAROBinaryReader
{
	/**	path はデータフォルダからの相対パス（絶対パスならそのまま）。無い・壊れている時は例外	*/
	public JALTAROEncryptDataReader(string path)
	{
		mPath = System.IO.Path.Combine(JALTARODataBinaryReader.GetBasePath(), path);
		// The whole file is read and decrypted into memory at once. A missing file throws here,
		// before Reader is set.
		byte[] dst = CryptUtils.DecryptRJ128(File.ReadAllBytes(mPath));
		// The reader works only on the decrypted copy in memory.
		Reader = new BinaryReader(new MemoryStream(dst, false));
	}
}
