/// <summary>
/// Nothing reaches disk until Close: data is zipped into memory, then encrypted and written out in
/// one step.
/// </summary>
public class JALTAROZippedEncryptFileBinaryWriter : JALTAROBinaryWriter
{
	private const string CONTENT = "._CONTENT_";	// ファイル名を偽装するキー

	private System.IO.MemoryStream mStream;
	private ICSharpCode.SharpZipLib.Zip.ZipOutputStream mZipStream;

	/// <summary>
	/// 指定されたパスのファイルに書き込みで開きます。
	/// </summary>
	/// <param name="path">指定するファイル名のパス。</param>
	public JALTAROZippedEncryptFileBinaryWriter(string path)
		: this(path, string.Empty, System.Text.Encoding.UTF8, true)
	{
	}

	/// <summary>
	/// 指定されたパスのファイルにパスワード付きで書き込みで開きます。
	/// </summary>
	/// <param name="path">指定するファイル名のパス。</param>
	/// <param name="password">パスワード。</param>
	public JALTAROZippedEncryptFileBinaryWriter(string path, string password)
		: this(path, password, System.Text.Encoding.UTF8, true)
	{
	}

	/// <summary>
	/// 指定されたパスのファイルをパスワード付きかつ指定されたエンコード方式で書き込みで開きます。
	/// </summary>
	/// <param name="path">指定するファイル名のパス。</param>
	/// <param name="password">パスワード。</param>
	/// <param name="encoding">文字列を読み書きするときに使用するエンコード方式を指定する System.Text.Encoding。</param>
	public JALTAROZippedEncryptFileBinaryWriter(string path, string password, System.Text.Encoding encoding)
		: this(path, password, encoding, true)
	{
	}

	/// <summary>
	/// 指定されたパスのファイルをパスワード付かつ指定されたエンコード方式および
	/// ファイルを開く時にディレクトリ作成を制御して、書き込みで開きます。
	/// </summary>
	/// <param name="path">指定するファイル名のパス。</param>
	/// <param name="password">パスワード。</param>
	/// <param name="encoding">文字列を読み書きするときに使用するエンコード方式を指定する System.Text.Encoding。</param>
	/// <param name="mkdir">ディレクトリを作成するかどうかを指定します。</param>
	public JALTAROZippedEncryptFileBinaryWriter(string path, string password, System.Text.Encoding encoding, bool mkdir)
	{
		mStream = null;
		this.Writer = null;

		try
		{
			// 書き込みファイル
			mPath = path;
			string dir = System.IO.Path.GetDirectoryName(mPath);
			if (mkdir && !string.IsNullOrEmpty(dir) && !System.IO.Directory.Exists(dir))
			{
				System.IO.Directory.CreateDirectory(dir);
			}

			// Ｚｉｐストリームを生成し、暗号化用パスワードを登録
			mStream = new System.IO.MemoryStream();
			mZipStream = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(mStream);
			// Level 9 is the strongest zip compression.
			mZipStream.SetLevel(9);
			if (!string.IsNullOrEmpty(password))
			{
				mZipStream.Password = password;
			}

			// ファイル内のコンテンツファイル作成
			ICSharpCode.SharpZipLib.Zip.ZipNameTransform zipFileNameMap = new ICSharpCode.SharpZipLib.Zip.ZipNameTransform(string.Empty);
			// Must produce the same name as in the reader, or the reader cannot find the entry.
			string zipFilename = zipFileNameMap.TransformFile(CONTENT);
			ICSharpCode.SharpZipLib.Zip.ZipEntry entry = new ICSharpCode.SharpZipLib.Zip.ZipEntry(zipFilename);
			entry.IsUnicodeText = true;
			entry.DateTime = System.DateTime.Now;
			// Must come before any write, because everything written is stored inside this single
			// entry.
			mZipStream.PutNextEntry(entry);

			// 書き込みストリーム
			Writer = new System.IO.BinaryWriter(mZipStream, encoding);
		}
		catch (System.Exception e)
		{
			// Close still encrypts and writes mStream when it exists, so a failure after line 206
			// can leave an empty or partial file at path.
			Close();
			throw e;
		}
	}

	/// <summary>
	/// バッファをフラッシュし、ファイルを閉じます。
	/// </summary>
	public override void Close()
	{
		base.Close();

		if (null != mZipStream)
		{
			try
			{
				mZipStream.Flush();
				// Finish writes the zip trailer into mStream; without it ToArray below would hold
				// an incomplete zip.
				mZipStream.Finish();
				mZipStream.Close();
			}
			catch (System.Exception) { }
			mZipStream = null;
		}

		// Runs after the zip stream is finished so the full archive is encrypted; write errors are
		// passed on to the caller, so Close reports a failed save.
		if (null != mStream)
		{
			try
			{
				// 圧縮後のデータを暗号化して、ファイルに保存
				byte[] buffer = mStream.ToArray();
				byte[] enc = CryptUtils.EncryptRJ128(buffer);
				System.IO.File.WriteAllBytes(mPath, enc);
				mStream.Close();
			}
			catch (System.Exception)
			{
				mStream = null;
				throw;
			}
			mStream = null;
		}
	}
}
