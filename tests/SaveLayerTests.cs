/*
 * Tests the save layer: UserDataInfo's key and info files, UserBehavior's record file, and the
 * zipped, encrypted binary writer and reader. Each test starts from the folder that
 * TestScene.Reset returns, a GameMain holding a new Player, and no loaded UserBehavior. Most tests
 * save through the game code and read back through a new object or Load. The damaged-file tests
 * write bytes straight into Application.persistentDataPath before loading.
 */
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class SaveLayerTests
{
	private readonly string mDir;

	public SaveLayerTests()
	{
		mDir = TestScene.Reset("savelayer");
		SetGameMainPlayer();
		// UserBehavior keeps its loaded instance in a private static; start each test without it.
		typeof(UserBehavior).GetField("mInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
	}

	/// <summary>
	/// Gives each test a GameMain component with a new Player before any save or load runs.
	/// </summary>
	private static void SetGameMainPlayer()
	{
		GameObject go = new GameObject("GameMain");
		GameMain game = go.AddComponent<GameMain>();
		game.mPlayer = new Player();
	}

	/// <summary>
	/// Save files are looked up in Application.persistentDataPath, which is where these tests
	/// expect Save to write them.
	/// </summary>
	private string DataFile(string name)
	{
		return Path.Combine(Application.persistentDataPath, name);
	}

	[Fact]
	public void UserDataInfoSavesEncryptedAndLoadsBack()
	{
		UserDataInfo a = new UserDataInfo();
		a.ReCreateAuthKey(false);
		a.mTransferStep = 3;
		a.mShowPassword = true;
		a.ShowCharacterInfoDialogDate[Def.SERIES.SM_R] = 20240101;
		a.Save(true);

		string raw = System.Text.Encoding.UTF8.GetString(File.ReadAllBytes(DataFile(Constants.AUTHKEY_FILE)));
		// The saved bytes, read as UTF-8, must not contain the key as readable text.
		Assert.DoesNotContain(a.AuthKey, raw);

		UserDataInfo b = new UserDataInfo();
		b.Load();
		Assert.Equal(UserDataInfo.DATA_STATE.LOADED, b.mAuthKeyState);
		Assert.Equal(a.AuthKey, b.AuthKey);
		Assert.Equal(3, b.mTransferStep);
		Assert.True(b.mShowPassword);
		Assert.Equal(20240101, b.ShowCharacterInfoDialogDate[Def.SERIES.SM_R]);
	}

	[Fact]
	public void UserDataInfoWithoutKeyFileMakesAndSavesNewKey()
	{
		UserDataInfo info = new UserDataInfo();
		info.Load();
		// With no key file, Load makes a 36-character key and writes the key file at once.
		Assert.Equal(36, info.AuthKey.Length);
		Assert.True(File.Exists(DataFile(Constants.AUTHKEY_FILE)));
		Assert.True(info.IsInstalled());
		Assert.False(info.IsDataDameged());
	}

	[Fact]
	public void UserDataInfoDamagedKeyFileIsLoadError()
	{
		// Five arbitrary bytes make the key file unreadable, so Load reports LOAD_ERROR and the
		// data counts as damaged.
		File.WriteAllBytes(DataFile(Constants.AUTHKEY_FILE), new byte[] { 1, 2, 3, 4, 5 });
		UserDataInfo info = new UserDataInfo();
		info.Load();
		Assert.Equal(UserDataInfo.DATA_STATE.LOAD_ERROR, info.mAuthKeyState);
		Assert.True(info.IsDataDameged());
	}

	[Fact]
	public void UserDataInfoDamagedInfoFileFallsBackToNewData()
	{
		// A 40-byte file of zeros cannot be read as info data, so Load falls back to new data.
		// That replaces the 5 set below with -1 and sets version 1290.
		File.WriteAllBytes(DataFile(Constants.UDINFO_FILE), new byte[40]);
		UserDataInfo info = new UserDataInfo();
		info.mResetReason = 5;
		info.Load();
		Assert.Equal(-1, info.mResetReason);
		Assert.Equal(1290, info.mVersion);
	}

	[Fact]
	public void UserBehaviorSavesAndLoadsItsRecords()
	{
		UserBehavior.Instance.AddPurchase(1);
		UserBehavior.Instance.mMode7Id[Def.SERIES.SM_S] = 7;
		UserBehavior.Save();
		Assert.True(File.Exists(DataFile(Constants.USERBEHAVIOR_FILE)));

		// Clearing the static instance again makes Load read the file rather than keep the
		// in-memory records.
		typeof(UserBehavior).GetField("mInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		UserBehavior.Load();
		Assert.Equal(600, UserBehavior.Instance.GetPurchaseAmount());
		Assert.Equal(7, (int)UserBehavior.Instance.mMode7Id[Def.SERIES.SM_S]);
	}

	[Fact]
	public void UserBehaviorDamagedFileFallsBackToNewData()
	{
		// The damaged contents are encrypted the same way, so only their contents are bad. Reading
		// Instance with no loaded instance picks up this file and falls back to new data.
		File.WriteAllBytes(DataFile(Constants.USERBEHAVIOR_FILE), CryptUtils.EncryptRJ128(new byte[] { 0x05, 0x0A, 0, 0, 0 }));
		Assert.Empty(UserBehavior.Instance.mPurchaseList);
		Assert.Equal(1290, UserBehavior.Instance.mVersion);
	}

	[Fact]
	public void ZippedEncryptFileRoundTrip()
	{
		string path = Path.Combine(mDir, "sub", "zipped.bin");
		using (JALTAROZippedEncryptFileBinaryWriter w = new JALTAROZippedEncryptFileBinaryWriter(path, "pw"))
		{
			w.WriteInt(-123456);
			w.WriteUTF("日本語 text", false);
			w.WriteLong(1L << 40);
			w.WriteFloat(1.5f);
		}
		byte[] raw = File.ReadAllBytes(path);
		// The written file must not begin with the zip signature "PK", which shows the zip is
		// stored encrypted.
		Assert.False(raw[0] == (byte)'P' && raw[1] == (byte)'K');

		using (JALTAROZippedEncryptFileBinaryReader r = new JALTAROZippedEncryptFileBinaryReader(path, "pw"))
		{
			Assert.Equal(-123456, r.ReadInt());
			Assert.Equal("日本語 text", r.ReadUTF(false));
			Assert.Equal(1L << 40, r.ReadLong());
			Assert.Equal(1.5f, r.ReadFloat());
		}
	}

	[Fact]
	public void ZippedReaderThrowsWhenContentEntryIsMissing()
	{
		MemoryStream ms = new MemoryStream();
		using (ICSharpCode.SharpZipLib.Zip.ZipOutputStream zip = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(ms))
		{
			zip.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("other"));
			zip.Write(new byte[] { 1, 2, 3 }, 0, 3);
		}
		string path = Path.Combine(mDir, "nocontent.bin");
		// The zip holds only an entry named "other", so the reader's constructor cannot find its
		// content entry and throws FileNotFoundException.
		File.WriteAllBytes(path, CryptUtils.EncryptRJ128(ms.ToArray()));
		Assert.Throws<FileNotFoundException>(() => new JALTAROZippedEncryptFileBinaryReader(path));
	}
}
