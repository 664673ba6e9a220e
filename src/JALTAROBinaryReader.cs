using System;
using System.IO;
using System.Text;

//---------------------------------------------------------------------------
/**
 *	@file	JALTAROBinaryReader.cs
 *	@brief	バイナリ読み込みの基底。値はビッグエンディアン（JavaのDataInputStreamと同じ並び）。
 *			bool/byte:1, short:2, int:4, long:8, float:4 (IEEE), DateTime: long (ToBinary),
 *			UTF: [nullable なら存在フラグ1] + 長さ(符号なし2) + UTF-8。
 *			派生クラスが Reader に読み込み元のストリームを設定する。
 */
//---------------------------------------------------------------------------
public class JALTAROBinaryReader : IDisposable
{
	protected string mPath = string.Empty;

	/**	読み込み元	*/
	protected BinaryReader Reader { get; set; }

	/**	bool (1 byte, 0 = false)	*/
	public bool ReadBool()
	{
		return ReadExact(1)[0] != 0;
	}

	public byte ReadByte()
	{
		return ReadExact(1)[0];
	}

	public short ReadShort()
	{
		byte[] b = ReadExact(2);
		// The cast back to short restores the sign. For example, bytes FF FE give -2.
		return (short)((b[0] << 8) | b[1]);
	}

	public int ReadInt()
	{
		byte[] b = ReadExact(4);
		// The first byte is the most significant. For example, 00 00 01 02 gives 258.
		return (b[0] << 24) | (b[1] << 16) | (b[2] << 8) | b[3];
	}

	public long ReadLong()
	{
		byte[] b = ReadExact(8);
		long v = 0;
		for (int i = 0; i < 8; i++)
		{
			// b[i] is a byte, so it widens to long without sign extension and cannot spill into
			// the higher bytes.
			v = (v << 8) | b[i];
		}
		return v;
	}

	public float ReadFloat()
	{
		return BitConverter.Int32BitsToSingle(ReadInt());
	}

	public DateTime ReadDateTime()
	{
		return DateTime.FromBinary(ReadLong());
	}

	/**	文字列。a_nullable は書き込み時と同じ指定にすること	*/
	public string ReadUTF(bool a_nullable = true)
	{
		// The flag is read only when a_nullable is set. A mismatch with the writer shifts every
		// later read.
		if (a_nullable && !ReadBool())
		{
			return null;
		}
		// C# evaluates operands left to right, so the first byte read is the high byte. The length
		// is 0 to 65535 bytes.
		int len = ((int)ReadByte() << 8) | ReadByte();
		return Encoding.UTF8.GetString(ReadExact(len));
	}

	/**	数(int)と、その数の文字列(存在フラグ無し)	*/
	public string[] ReadUTFArray()
	{
		// A negative count throws when the array is created.
		string[] a = new string[ReadInt()];
		for (int i = 0; i < a.Length; i++)
		{
			a[i] = ReadUTF(false);
		}
		return a;
	}

	/**	数(int)と、その数の int	*/
	public int[] ReadIntArray()
	{
		int[] a = new int[ReadInt()];
		for (int i = 0; i < a.Length; i++)
		{
			a[i] = ReadInt();
		}
		return a;
	}

	/**	count バイトを buf の offset 以降に読む	*/
	public int ReadRaw(byte[] buf, int offset, int count)
	{
		byte[] b = ReadExact(count);
		Buffer.BlockCopy(b, 0, buf, offset, count);
		return count;
	}

	/**	残りを全て読む	*/
	public byte[] ReadAll()
	{
		using (MemoryStream ms = new MemoryStream())
		{
			// This reads from the current position to the end. With nothing left it returns an
			// empty array.
			Reader.BaseStream.CopyTo(ms);
			return ms.ToArray();
		}
	}

	private byte[] ReadExact(int a_count)
	{
		// ReadBytes returns fewer bytes at the end of the stream, so a short read is turned into
		// EndOfStreamException carrying mPath.
		byte[] b = Reader.ReadBytes(a_count);
		if (b.Length != a_count)
		{
			throw new EndOfStreamException(mPath);
		}
		return b;
	}

	/**	閉じる	*/
	public virtual void Close()
	{
		// Reader is cleared, so a second Close or Dispose does nothing.
		if (Reader != null)
		{
			Reader.Close();
			Reader = null;
		}
	}

	public void Dispose()
	{
		Close();
	}
}
