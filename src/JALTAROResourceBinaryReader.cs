using System.IO;

//---------------------------------------------------------------------------
/**
 *	@file	JALTAROResourceBinaryReader.cs
 *	@brief	アプリ内リソース（Resources の TextAsset）を読む JALTAROBinaryReader
 */
//---------------------------------------------------------------------------
public class JALTAROResourceBinaryReader : JALTAROBinaryReader
{
	public JALTAROResourceBinaryReader(string a_name)
	{
		mPath = a_name;
		// Load gives null for a missing name or a non-TextAsset, and both throw here. mPath is the
		// resource name used in end-of-stream errors.
		UnityEngine.TextAsset asset = UnityEngine.Resources.Load(a_name) as UnityEngine.TextAsset;
		if (asset == null)
		{
			throw new FileNotFoundException("Resource not found: " + a_name);
		}
		Reader = new BinaryReader(new MemoryStream(asset.bytes, false));
	}
}
