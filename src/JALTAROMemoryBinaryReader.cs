using System.IO;

//---------------------------------------------------------------------------
/**
 *	@file	JALTAROMemoryBinaryReader.cs
 *	@brief	メモリ上のバイト列から読み込む JALTAROBinaryReader
 */
//---------------------------------------------------------------------------
public class JALTAROMemoryBinaryReader : JALTAROBinaryReader
{
	public JALTAROMemoryBinaryReader(byte[] a_data)
	{
		// The stream wraps a_data without copying, so later changes to the array show through.
		// Writing is disabled.
		Reader = new BinaryReader(new MemoryStream(a_data, false));
	}
}
