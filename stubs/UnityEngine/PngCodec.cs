// Part of the UnityEngine stand-in (replacement: the minimal PNG writer and reader behind Texture2D).
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	internal static class PngCodec
	{
		static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
		static uint[] crcTable_;

		// Pixels are stored bottom row first, as in Unity; PNG rows go top first.
		public static byte[] Encode(int width, int height, Color32[] pixels)
		{
			MemoryStream raw = new MemoryStream();
			for (int y = height - 1; y >= 0; y--) {
				raw.WriteByte(0);
				for (int x = 0; x < width; x++) {
					Color32 c = pixels[y * width + x];
					raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a);
				}
			}
			MemoryStream packed = new MemoryStream();
			using (ZLibStream z = new ZLibStream(packed, CompressionLevel.Optimal, true)) {
				raw.Position = 0;
				raw.CopyTo(z);
			}

			MemoryStream png = new MemoryStream();
			png.Write(Signature, 0, Signature.Length);
			byte[] header = new byte[13];
			PutInt(header, 0, width);
			PutInt(header, 4, height);
			header[8] = 8;
			header[9] = 6;
			WriteChunk(png, "IHDR", header);
			WriteChunk(png, "IDAT", packed.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		public static bool TryDecode(byte[] data, out int width, out int height, out Color32[] pixels)
		{
			width = 0; height = 0; pixels = null;
			try {
				return Decode(data, out width, out height, out pixels);
			} catch (System.Exception) {
				return false;
			}
		}

		static bool Decode(byte[] data, out int width, out int height, out Color32[] pixels)
		{
			width = 0; height = 0; pixels = null;
			if (data == null || data.Length < 8) return false;
			for (int i = 0; i < 8; i++) {
				if (data[i] != Signature[i]) return false;
			}
			int channels = 0;
			MemoryStream idat = new MemoryStream();
			int pos = 8;
			bool sawHeader = false;
			while (pos + 8 <= data.Length) {
				int length = GetInt(data, pos);
				string type = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
				int body = pos + 8;
				if (length < 0 || body + length > data.Length) return false;
				if (type == "IHDR") {
					width = GetInt(data, body);
					height = GetInt(data, body + 4);
					byte depth = data[body + 8];
					byte colorType = data[body + 9];
					byte interlace = data[body + 12];
					// Only 8-bit, non-interlaced RGB or RGBA PNGs decode here, and any other form
					// gives false; Unity's Texture2D.LoadImage also reads other PNG forms and JPG.
					if (depth != 8 || interlace != 0) return false;
					if (colorType == 6) channels = 4;
					else if (colorType == 2) channels = 3;
					else return false;
					if (width <= 0 || height <= 0) return false;
					sawHeader = true;
				} else if (type == "IDAT") {
					idat.Write(data, body, length);
				} else if (type == "IEND") {
					break;
				}
				pos = body + length + 4;
			}
			if (!sawHeader) return false;

			int stride = width * channels;
			byte[] raw = new byte[(stride + 1) * height];
			idat.Position = 0;
			using (ZLibStream z = new ZLibStream(idat, CompressionMode.Decompress)) {
				int read = 0;
				while (read < raw.Length) {
					int n = z.Read(raw, read, raw.Length - read);
					if (n <= 0) return false;
					read += n;
				}
			}

			byte[] prev = new byte[stride];
			byte[] line = new byte[stride];
			pixels = new Color32[width * height];
			for (int row = 0; row < height; row++) {
				int start = row * (stride + 1);
				byte filter = raw[start];
				for (int i = 0; i < stride; i++) {
					int cur = raw[start + 1 + i];
					int a = i >= channels ? line[i - channels] : 0;
					int b = prev[i];
					int c = i >= channels ? prev[i - channels] : 0;
					switch (filter) {
					case 0: break;
					case 1: cur += a; break;
					case 2: cur += b; break;
					case 3: cur += (a + b) / 2; break;
					case 4: cur += Paeth(a, b, c); break;
					default: return false;
					}
					line[i] = (byte)cur;
				}
				int y = height - 1 - row;
				for (int x = 0; x < width; x++) {
					int o = x * channels;
					byte alpha = channels == 4 ? line[o + 3] : (byte)255;
					pixels[y * width + x] = new Color32(line[o], line[o + 1], line[o + 2], alpha);
				}
				byte[] t = prev; prev = line; line = t;
			}
			return true;
		}

		static int Paeth(int a, int b, int c)
		{
			int p = a + b - c;
			int pa = System.Math.Abs(p - a);
			int pb = System.Math.Abs(p - b);
			int pc = System.Math.Abs(p - c);
			if (pa <= pb && pa <= pc) return a;
			if (pb <= pc) return b;
			return c;
		}

		static void WriteChunk(Stream s, string type, byte[] body)
		{
			byte[] len = new byte[4];
			PutInt(len, 0, body.Length);
			s.Write(len, 0, 4);
			byte[] typeBytes = System.Text.Encoding.ASCII.GetBytes(type);
			s.Write(typeBytes, 0, 4);
			s.Write(body, 0, body.Length);
			uint crc = Crc(Crc(0xFFFFFFFF, typeBytes), body) ^ 0xFFFFFFFF;
			byte[] crcBytes = new byte[4];
			PutInt(crcBytes, 0, (int)crc);
			s.Write(crcBytes, 0, 4);
		}

		static uint Crc(uint crc, byte[] bytes)
		{
			if (crcTable_ == null) {
				uint[] table = new uint[256];
				for (uint n = 0; n < 256; n++) {
					uint c = n;
					for (int k = 0; k < 8; k++) {
						c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
					}
					table[n] = c;
				}
				crcTable_ = table;
			}
			foreach (byte b in bytes) {
				crc = crcTable_[(crc ^ b) & 0xFF] ^ (crc >> 8);
			}
			return crc;
		}

		static void PutInt(byte[] b, int at, int v)
		{
			b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
		}

		static int GetInt(byte[] b, int at)
		{
			return (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3];
		}
	}
}
