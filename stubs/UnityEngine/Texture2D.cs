// Stand-in for the Unity engine: Texture2D. Written from the game's callers; holds its size and pixels. LoadImage reads
// the size from a PNG or JPEG header; EncodeToPNG writes a real PNG of the held pixels. Nothing is drawn.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class Texture2D : Texture
	{
		Color32[] mPixels;	// made when first written or read

		public Texture2D(int width, int height)
		{
			_width = Math.Max(0, width);
			_height = Math.Max(0, height);
		}
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
		{
		}

		Color32[] Pixels
		{
			get
			{
				if (mPixels == null || mPixels.Length != _width * _height) mPixels = new Color32[_width * _height];
				return mPixels;
			}
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= _width || y >= _height) return;
			Pixels[y * _width + x] = color;
		}
		public void SetPixels(Color[] colors)
		{
			Color32[] p = Pixels;
			for (int i = 0; i < p.Length && i < colors.Length; i++) p[i] = colors[i];
		}

		public Color[] GetPixels()
		{
			Color32[] p = Pixels;
			Color[] c = new Color[p.Length];
			for (int i = 0; i < p.Length; i++) c[i] = p[i];
			return c;
		}

		// New size; the pixels are cleared.
		public bool Resize(int width, int height)
		{
			_width = Math.Max(0, width);
			_height = Math.Max(0, height);
			mPixels = null;
			return true;
		}

		// Nothing to upload.
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }

		// There is no rendered screen: the pixels stay as they are.
		public void ReadPixels(Rect source, int destX, int destY) { }

		// Takes the size of the PNG or JPEG image; false (size unchanged) when the data is neither.
		public bool LoadImage(byte[] data)
		{
			int w, h;
			if (!ReadImageSize(data, out w, out h)) return false;
			_width = w;
			_height = h;
			mPixels = null;
			return true;
		}

		static bool ReadImageSize(byte[] d, out int w, out int h)
		{
			w = h = 0;
			if (d == null) return false;
			// PNG: signature, then the IHDR chunk with big-endian width and height.
			if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
			{
				w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
				h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
				return w > 0 && h > 0;
			}
			// JPEG: walk the segments to a start-of-frame marker.
			if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < d.Length)
				{
					if (d[i] != 0xFF) { i++; continue; }
					byte m = d[i + 1];
					int len = (d[i + 2] << 8) | d[i + 3];
					if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
					{
						h = (d[i + 5] << 8) | d[i + 6];
						w = (d[i + 7] << 8) | d[i + 8];
						return w > 0 && h > 0;
					}
					i += 2 + len;
				}
			}
			return false;
		}

		// A PNG (8-bit RGBA) of the held pixels.
		public byte[] EncodeToPNG()
		{
			int w = Math.Max(1, _width), h = Math.Max(1, _height);
			Color32[] p = _width > 0 && _height > 0 ? Pixels : new Color32[1];
			MemoryStream raw = new MemoryStream();
			using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Fastest, true))
			{
				byte[] row = new byte[1 + w * 4];
				// PNG rows run top to bottom; texture rows bottom to top.
				for (int y = h - 1; y >= 0; y--)
				{
					row[0] = 0;
					for (int x = 0; x < w; x++)
					{
						Color32 c = p[y * w + x];
						row[1 + x * 4] = c.r; row[2 + x * 4] = c.g; row[3 + x * 4] = c.b; row[4 + x * 4] = c.a;
					}
					z.Write(row, 0, row.Length);
				}
			}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			byte[] ihdr = new byte[13];
			PutInt(ihdr, 0, w); PutInt(ihdr, 4, h);
			ihdr[8] = 8; ihdr[9] = 6;	// 8 bits, RGBA
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void PutInt(byte[] b, int at, int v)
		{
			b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] head = new byte[8];
			PutInt(head, 0, data.Length);
			for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
			s.Write(head, 0, 8);
			s.Write(data, 0, data.Length);
			uint crc = Crc(head, 4, 4, 0xFFFFFFFFu);
			crc = Crc(data, 0, data.Length, crc) ^ 0xFFFFFFFFu;
			byte[] c = new byte[4];
			PutInt(c, 0, (int)crc);
			s.Write(c, 0, 4);
		}

		static uint[] sCrcTable;
		static uint Crc(byte[] b, int at, int len, uint crc)
		{
			if (sCrcTable == null)
			{
				uint[] t = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					t[n] = c;
				}
				sCrcTable = t;
			}
			for (int i = at; i < at + len; i++) crc = sCrcTable[(crc ^ b[i]) & 0xFF] ^ (crc >> 8);
			return crc;
		}

		internal override Object CloneAsset()
		{
			Texture2D c = (Texture2D)base.CloneAsset();
			if (mPixels != null) c.mPixels = (Color32[])mPixels.Clone();
			return c;
		}
	}
}
