using System;
using System.IO;
using System.Security.Cryptography;

//---------------------------------------------------------------------------
/**
 *	@file	CryptUtils.cs
 *	@brief	Rijndael (128-bit block = AES-128) encryption of save and downloaded files.
 *			The key is the project's own, read once from the environment variable
 *			GAME_CRYPT_KEY or else from Data/CryptKey.txt beside the program (32 hex digits).
 *			Output layout: a random 16-byte IV, then the CBC/PKCS7 cipher text.
 */
//---------------------------------------------------------------------------
public static class CryptUtils
{
	private const string KEY_ENV = "GAME_CRYPT_KEY";
	private const string KEY_FILE = "CryptKey.txt";
	private const int BLOCK_SIZE = 16;

	private static byte[] mKey = null;

	/**	暗号化	*/
	public static byte[] EncryptRJ128(byte[] a_src)
	{
		using (Aes aes = CreateAes())
		{
			aes.GenerateIV();
			using (ICryptoTransform enc = aes.CreateEncryptor())
			{
				byte[] body = enc.TransformFinalBlock(a_src, 0, a_src.Length);
				byte[] dst = new byte[BLOCK_SIZE + body.Length];
				Buffer.BlockCopy(aes.IV, 0, dst, 0, BLOCK_SIZE);
				Buffer.BlockCopy(body, 0, dst, BLOCK_SIZE, body.Length);
				return dst;
			}
		}
	}

	/**	復号化（壊れたデータはCryptographicException）	*/
	public static byte[] DecryptRJ128(byte[] a_src)
	{
		if (a_src == null || a_src.Length < BLOCK_SIZE * 2 || (a_src.Length % BLOCK_SIZE) != 0)
		{
			throw new CryptographicException("Invalid encrypted data");
		}
		using (Aes aes = CreateAes())
		{
			byte[] iv = new byte[BLOCK_SIZE];
			Buffer.BlockCopy(a_src, 0, iv, 0, BLOCK_SIZE);
			aes.IV = iv;
			using (ICryptoTransform dec = aes.CreateDecryptor())
			{
				return dec.TransformFinalBlock(a_src, BLOCK_SIZE, a_src.Length - BLOCK_SIZE);
			}
		}
	}

	private static Aes CreateAes()
	{
		Aes aes = Aes.Create();
		aes.KeySize = 128;
		aes.BlockSize = 128;
		aes.Mode = CipherMode.CBC;
		aes.Padding = PaddingMode.PKCS7;
		aes.Key = GetKey();
		return aes;
	}

	/**	設定から鍵を読む	*/
	private static byte[] GetKey()
	{
		if (mKey != null)
		{
			return mKey;
		}
		string hex = Environment.GetEnvironmentVariable(KEY_ENV);
		if (string.IsNullOrEmpty(hex))
		{
			string path = Path.Combine(AppContext.BaseDirectory, "Data", KEY_FILE);
			foreach (string line in File.ReadAllLines(path))
			{
				string s = line.Trim();
				if (s.Length > 0 && !s.StartsWith("#"))
				{
					hex = s;
					break;
				}
			}
		}
		byte[] key = Convert.FromHexString(hex.Trim());
		if (key.Length != 16)
		{
			throw new CryptographicException("The crypt key setting must be 32 hex digits");
		}
		mKey = key;
		return mKey;
	}
}
