/*
 * Locates, decrypts and verifies downloaded resource files kept in a per-kind folder under
 * persistent data. Verification has two levels: DLFilelistHashCheck compares the MD5 of the
 * filelist with filelist.md5, and CheckDLFileIntegrity compares a file's MD5 with its filelist
 * line. LoadLocalDLData fills mLocalDLFiles from each kind's filelist and must run before the
 * list-wide integrity check, which walks that list. KIND has a single member and
 * getKindWithFileName always returns it, so every file maps to the common folder.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;

//--------------------------------------------------------------
/*!
	@brief	ダウンロード済み資源ファイルの管理
			ファイルは種類毎のフォルダに暗号化して置かれ、
			フォルダ内のファイルリスト(1行に「ファイル名 MD5」)と
			その MD5 を書いたハッシュファイルで改竄・破損を調べる
*/
//--------------------------------------------------------------
public class ResourceDownloadManager
{
	// ダウンロード資源の種類
	public enum KIND
	{
		COMMON = 0,
	}

	// ファイルリストとそのハッシュのファイル名
	private const string FILELIST_NAME = "filelist";
	private const string FILELIST_HASH_NAME = "filelist.md5";
	// アセットバンドル辞書のファイル名
	private const string AB_DICTIONARY_NAME = "abdictionary";

	// ファイル名から種類を得る
	public static KIND getKindWithFileName(string a_fileName)
	{
		return KIND.COMMON;
	}

	// 種類毎のダウンロード先フォルダ(末尾に/付き)
	public static string getResourceDLPath(KIND a_kind)
	{
		// For example, COMMON gives the persistent data path followed by /dl/common/.
		return Application.persistentDataPath + "/dl/" + a_kind.ToString().ToLower() + "/";
	}

	// アセットバンドル辞書のファイル名
	public string GetAssetBundleDictionaryFileName(KIND a_kind)
	{
		return AB_DICTIONARY_NAME;
	}

	// ダウンロードファイルを復号して読むストリーム(無ければnull)
	public JALTAROBinaryReader GetDownloadFileReadStream(string a_fileName)
	{
		// Also null when decryption fails, because GetBytesDownloadFile catches that.
		byte[] data = GetBytesDownloadFile(a_fileName);
		if (data == null)
		{
			return null;
		}
		return new JALTAROMemoryBinaryReader(data);
	}

	public bool IsDownloadFileExist(string a_fileName)
	{
		return File.Exists(GetDLFilePath(a_fileName));
	}

	// ダウンロードファイルを復号して返す(失敗ならnull)
	public byte[] GetBytesDownloadFile(string a_fileName)
	{
		string path = GetDLFilePath(a_fileName);
		if (!File.Exists(path))
		{
			return null;
		}
		try
		{
			// Reads the whole file before decrypting it; any read or decrypt exception is logged
			// and turned into null.
			return CryptUtils.DecryptRJ128(File.ReadAllBytes(path));
		}
		catch (Exception e)
		{
			ResourceDLUtils.err("GetBytesDownloadFile " + a_fileName + " : " + e.Message, true);
			return null;
		}
	}

	// ファイルリストがハッシュファイルと一致するか
	public bool DLFilelistHashCheck(KIND a_kind)
	{
		string dir = getResourceDLPath(a_kind);
		string listPath = dir + FILELIST_NAME;
		string hashPath = dir + FILELIST_HASH_NAME;
		if (!File.Exists(listPath) || !File.Exists(hashPath))
		{
			return false;
		}
		// The hash file text is trimmed and lowercased to match GetMD5's lowercase hex, so a
		// trailing newline or uppercase hex still matches.
		return GetMD5(File.ReadAllBytes(listPath)) == File.ReadAllText(hashPath).Trim().ToLower();
	}

	// ファイルがファイルリストのMD5と一致するか
	public bool CheckDLFileIntegrity(KIND a_kind, string a_fileName, bool a_log)
	{
		string dir = getResourceDLPath(a_kind);
		string listPath = dir + FILELIST_NAME;
		string filePath = dir + a_fileName;
		if (!File.Exists(listPath) || !File.Exists(filePath))
		{
			if (a_log)
			{
				ResourceDLUtils.err("CheckDLFileIntegrity missing : " + a_fileName, true);
			}
			return false;
		}
		string hash = GetMD5(File.ReadAllBytes(filePath));
		foreach (string line in File.ReadAllLines(listPath))
		{
			// Lines are split on single spaces, and the first line naming the file decides the
			// result. Trimming cols[1] also drops a trailing carriage return.
			string[] cols = line.Split(' ');
			if (cols.Length >= 2 && cols[0] == a_fileName)
			{
				bool ok = (cols[1].Trim().ToLower() == hash);
				if (!ok && a_log)
				{
					ResourceDLUtils.err("CheckDLFileIntegrity hash mismatch : " + a_fileName, true);
				}
				return ok;
			}
		}
		if (a_log)
		{
			ResourceDLUtils.err("CheckDLFileIntegrity not listed : " + a_fileName, true);
		}
		return false;
	}

	// 端末にあるダウンロード済みファイルの一覧(種類毎のファイルリストの名前)
	private List<string> mLocalDLFiles = new List<string>();

	// 全種類のファイルリストがハッシュと一致するか
	public bool DLFilelistHashCheck()
	{
		bool ok = true;
		foreach (KIND kind in Enum.GetValues(typeof(KIND)))
		{
			// &= runs every kind's check even after one has failed.
			ok &= DLFilelistHashCheck(kind);
		}
		return ok;
	}

	// 一覧の全ファイルがファイルリストの MD5 と一致するか(a_all: 失敗の後も全部調べる)
	public bool CheckDLFileIntegrity(bool a_log, bool a_all)
	{
		bool ok = true;
		foreach (string name in mLocalDLFiles)
		{
			// Once ok is false it stays false; a_all only decides whether the remaining files are
			// still checked and logged. An empty list returns true.
			ok &= CheckDLFileIntegrity(getKindWithFileName(name), name, a_log);
			if (!ok && !a_all)
			{
				break;
			}
		}
		return ok;
	}

	// 種類毎のファイルリストから一覧を作る(a_hashCheck: ハッシュの合わないリストは使わない)
	public void LoadLocalDLData(bool a_hashCheck)
	{
		mLocalDLFiles.Clear();
		foreach (KIND kind in Enum.GetValues(typeof(KIND)))
		{
			string listPath = getResourceDLPath(kind) + FILELIST_NAME;
			// A missing list, or a list that fails its hash check when a_hashCheck is set, adds no
			// names.
			if (!File.Exists(listPath) || (a_hashCheck && !DLFilelistHashCheck(kind)))
			{
				continue;
			}
			foreach (string line in File.ReadAllLines(listPath))
			{
				string[] cols = line.Split(' ');
				// Lines with fewer than two columns are skipped, and repeated names are added
				// again.
				if (cols.Length >= 2)
				{
					mLocalDLFiles.Add(cols[0]);
				}
			}
		}
	}

	// ダウンロード済みのアセットバンドルの一覧を資源の管理に読ませる
	public void LoadDownloadFiles()
	{
		ResourceManager.LoadAssetBundleList();
	}

	// 拡張子付きで.bytesでないファイルは.bytesを付けて置かれている
	private static string GetDLFilePath(string a_fileName)
	{
		string name = a_fileName;
		// For example, a.png becomes a.png.bytes, x.bytes is unchanged, and a name with no dot or
		// only a leading dot is unchanged.
		if (name.LastIndexOf(".") > 0 && !name.Contains(".bytes"))
		{
			name += ".bytes";
		}
		return getResourceDLPath(getKindWithFileName(a_fileName)) + name;
	}

	private static string GetMD5(byte[] a_data)
	{
		using (MD5 md5 = MD5.Create())
		{
			// Gives hex without dashes in lowercase: 16 hash bytes become 32 characters.
			return BitConverter.ToString(md5.ComputeHash(a_data)).Replace("-", "").ToLower();
		}
	}
}
