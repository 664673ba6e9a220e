using System;
using System.IO;
using System.Text;

//---------------------------------------------------------------------------
/**
 *	@file	JALTAROBinaryWriter.cs
 *	@brief	バイナリ書き込みの基底。JALTAROBinaryReader が読む形式で書く（ビッグエンディアン）。
 *			派生クラスが Writer に書き込み先のストリームを設定する。
 */
//---------------------------------------------------------------------------
public class JALTAROBinaryWriter : IDisposable
{
	protected string mPath = string.Empty;

	/**	書き込み先	*/
	protected BinaryWriter Writer { get; set; }

	/**	書き込み先のパス	*/
	public string Path
	{
		get { return mPath; }
	}

	public void WriteBool(bool a_val)
	{
		// Writes 1 for true. The reader treats any nonzero byte as true.
		Writer.Write((byte)(a_val ? 1 : 0));
	}

	public void WriteByte(byte a_val)
	{
		Writer.Write(a_val);
	}

	public void WriteShort(short a_val)
	{
		// The high byte goes first. For example, -2 is written as FF FE.
		Writer.Write((byte)(a_val >> 8));
		Writer.Write((byte)a_val);
	}

	public void WriteInt(int a_val)
	{
		Writer.Write((byte)(a_val >> 24));
		Writer.Write((byte)(a_val >> 16));
		Writer.Write((byte)(a_val >> 8));
		Writer.Write((byte)a_val);
	}

	public void WriteLong(long a_val)
	{
		// The bytes go out from the most significant down, matching ReadLong.
		for (int i = 7; i >= 0; i--)
		{
			Writer.Write((byte)(a_val >> (i * 8)));
		}
	}

	public void WriteFloat(float a_val)
	{
		WriteInt(BitConverter.SingleToInt32Bits(a_val));
	}

	public void WriteDateTime(DateTime a_val)
	{
		WriteLong(a_val.ToBinary());
	}

	/**	文字列。a_nullable なら null を残せる（存在フラグを前に書く）。そうでなければ null は空文字	*/
	public void WriteUTF(string a_str, bool a_nullable = true)
	{
		// The flag is written only when a_nullable is set. Otherwise null is written as a
		// zero-length string.
		if (a_nullable)
		{
			WriteBool(a_str != null);
			if (a_str == null)
			{
				return;
			}
		}
		byte[] b = Encoding.UTF8.GetBytes(a_str ?? string.Empty);
		// The length field is two bytes, so the limit is 65535 UTF-8 bytes, not characters. When
		// nullable, the flag is already written when this throws.
		if (b.Length > ushort.MaxValue)
		{
			throw new IOException("UTF string too long: " + b.Length);
		}
		Writer.Write((byte)(b.Length >> 8));
		Writer.Write((byte)b.Length);
		Writer.Write(b);
	}

	public void WriteRaw(byte[] buf, int offset, int count)
	{
		// No length prefix is written, so the reader must know count.
		Writer.Write(buf, offset, count);
	}

	public void WriteAll(byte[] buf)
	{
		Writer.Write(buf);
	}

	public void Flush()
	{
		Writer.Flush();
	}

	/**	バッファをフラッシュして閉じる	*/
	public virtual void Close()
	{
		if (Writer != null)
		{
			// Flushes before closing. Writer is then cleared, so a repeated Close does nothing.
			Writer.Flush();
			Writer.Close();
			Writer = null;
		}
	}

	public void Dispose()
	{
		Close();
	}
}
