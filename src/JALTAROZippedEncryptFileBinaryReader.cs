/// <summary>
/// Reads a file saved by JALTAROZippedEncryptFileBinaryWriter: decrypts the whole file into memory,
/// then exposes the content entry of the zip as the Reader stream.
/// </summary>
public class JALTAROZippedEncryptFileBinaryReader : JALTAROBinaryReader
{
	private const string CONTENT = "._CONTENT_";	// ファイル名を偽装するキー

	private System.IO.MemoryStream mStream;
	private bool mCloseOnDelete;
	private ICSharpCode.SharpZipLib.Zip.ZipInputStream mZipStream;

	/// <summary>
	/// 指定されたパスのファイルを読み取り専用で開きます。
	/// </summary>
	/// <param name="path">指定するファイル名のパス。</param>
	public JALTAROZippedEncryptFileBinaryReader(string path)
		: this(path, string.Empty, System.Text.Encoding.UTF8, false)
	{
	}

	/// <summary>
	/// 指定されたパスのファイルをパスワード付きで読み取り専用で開きます。
	/// </summary>
	/// <param name="path">指定するファイル名のパス。</param>
	/// <param name="password">パスワード。</param>
	public JALTAROZippedEncryptFileBinaryReader(string path, string password)
		: this(path, password, System.Text.Encoding.UTF8, false)
	{
	}

	/// <summary>
	/// 指定されたパスのファイルをパスワード付きかつ指定されたエンコード方式で読み取り専用で開きます。
	/// </summary>
	/// <param name="path">指定するファイル名のパス。</param>
	/// <param name="password">パスワード。</param>
	/// <param name="encoding">文字列を読み書きするときに使用するエンコード方式を指定する System.Text.Encoding。</param>
	public JALTAROZippedEncryptFileBinaryReader(string path, string password, System.Text.Encoding encoding)
		: this(path, password, encoding, false)
	{
	}

	/// <summary>
	/// 指定されたパスのファイルをパスワード付かつ指定されたエンコード方式かつメモリ内展開で
	/// およびファイルを閉じる時に削除を制御して、読み取り専用で開きます。
	/// </summary>
	/// <param name="path">指定するファイル名のパス。</param>
	/// <param name="password">パスワード。</param>
	/// <param name="encoding">文字列を読み書きするときに使用するエンコード方式を指定する System.Text.Encoding。</param>
	/// <param name="closeOnDelete">ファイルを閉じる時に削除するかどうかを指定します。</param>
	public JALTAROZippedEncryptFileBinaryReader(string path, string password, System.Text.Encoding encoding, bool closeOnDelete)
	{
		mStream = null;
		mCloseOnDelete = closeOnDelete;

		this.Reader = null;
		try
		{
			// 暗号化されたファイルを読み込み、復号化
			mPath = path;
			byte[] buffer = System.IO.File.ReadAllBytes(mPath);
			byte[] dst = CryptUtils.DecryptRJ128(buffer);

			// メモリ上にファイルを開き、ZIP展開
			mStream = new System.IO.MemoryStream(dst);
			mZipStream = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(mStream);
			if (!string.IsNullOrEmpty(password))
			{
				mZipStream.Password = password;
			}

			// Zip内の指定ファイルを探して内容を読み取り
			ICSharpCode.SharpZipLib.Zip.ZipNameTransform zipFileNameMap = new ICSharpCode.SharpZipLib.Zip.ZipNameTransform(string.Empty);
			// Built the same way as in the writer, so the names match; the compare below also
			// ignores case.
			string zipFilename = zipFileNameMap.TransformFile(CONTENT);
			ICSharpCode.SharpZipLib.Zip.ZipEntry entry = null;
			// GetNextEntry leaves the zip stream at the data of the returned entry, so breaking
			// here leaves the content ready to read.
			while (null != (entry = mZipStream.GetNextEntry()))
			{
				if (entry.IsDirectory)
				{ // ディレクトリは対象外とする
					continue;
				}

				// 大文字小文字を無視して一致していたら、その内容をストリームを更新
				if (0 == string.Compare(zipFilename, entry.Name, System.StringComparison.OrdinalIgnoreCase))
				{
					break;
				}
			}
			// The loop ends with null only when no entry matched, so null means the content entry
			// is missing.
			if (null == entry)
			{ // 目的のファイルがＺＩＰ内にない、
				throw new System.IO.FileNotFoundException("Content not found: " + zipFilename);
			}

			// The reader reads straight from the zip stream, so mZipStream and mStream must stay
			// open until Close.
			Reader = new System.IO.BinaryReader(mZipStream, encoding);
		}
		catch (System.Exception e)
		{
			// Close releases whatever was opened before the failure; with closeOnDelete set it
			// also deletes the file at path.
			Close();
			throw e;
		}
	}

	/// <summary>
	/// バッファをフラッシュし、ファイルを閉じます。
	/// </summary>
	public override void Close()
	{
		// The base reader is closed first, then the zip stream and the memory stream under it.
		base.Close();

		if (null != mZipStream)
		{
			try
			{
				mZipStream.Close();
			}
			catch (System.Exception) { }
			mZipStream = null;
		}

		if (null != mStream)
		{
			try
			{
				mStream.Close();
			}
			catch (System.Exception) { }
			mStream = null;
		}

		// The file is deleted even when reading failed, and any delete error is ignored.
		if (mCloseOnDelete)
		{
			try
			{
				if (!string.IsNullOrEmpty(mPath) && System.IO.File.Exists(mPath))
				{
					System.IO.File.Delete(mPath);
				}
			}
			catch (System.Exception) { }
		}
	}
}
