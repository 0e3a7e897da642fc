// Stand-in for the Unity engine (ImageConversionModule): image files into textures. PNG only (8-bit
// grey, grey+alpha, RGB, RGBA and palette images, not interlaced); other data fails to load.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	/// <summary>
	/// Decodes PNG bytes into Color32 pixels by gathering the IHDR, PLTE, tRNS and IDAT chunks,
	/// inflating the IDAT data and undoing each row's filter against the row before; the
	/// one-argument LoadImage passes false as its second argument.
	/// </summary>
	public class UnityException : Exception
	{
		public UnityException(string message) : base(message) { }
	}

	public static class ImageConversion
	{
		public static bool LoadImage(this Texture2D tex, byte[] data) { return tex.LoadImage(data, false); }
	}

	static class PngDecoder
	{
		static int BE(byte[] b, int o) { return (b[o] << 24) | (b[o + 1] << 16) | (b[o + 2] << 8) | b[o + 3]; }

		/// <summary>Pixels bottom row first, as Unity keeps them; null if the data is not a PNG this reads.</summary>
		public static Color32[] Decode(byte[] d, out int w, out int h)
		{
			w = h = 0;
			byte[] sig = { 137, 80, 78, 71, 13, 10, 26, 10 };
			if (d == null || d.Length < 33) return null;
			for (int i = 0; i < 8; i++) if (d[i] != sig[i]) return null;
			int depth = 0, ctype = 0, interlace = 0; byte[] pal = null, trns = null;
			var idat = new MemoryStream();
			for (int p = 8; p + 8 <= d.Length;)
			{
				int len = BE(d, p); string type = System.Text.Encoding.ASCII.GetString(d, p + 4, 4); int o = p + 8;
				if (len < 0 || o + len > d.Length) return null;
				if (type == "IHDR") { w = BE(d, o); h = BE(d, o + 4); depth = d[o + 8]; ctype = d[o + 9]; interlace = d[o + 12]; }
				else if (type == "PLTE") { pal = new byte[len]; Array.Copy(d, o, pal, 0, len); }
				else if (type == "tRNS") { trns = new byte[len]; Array.Copy(d, o, trns, 0, len); }
				else if (type == "IDAT") idat.Write(d, o, len);
				else if (type == "IEND") break;
				p = o + len + 4;
			}
			int channels = ctype == 0 ? 1 : ctype == 2 ? 3 : ctype == 3 ? 1 : ctype == 4 ? 2 : ctype == 6 ? 4 : 0;
			if (w <= 0 || h <= 0 || depth != 8 || interlace != 0 || channels == 0 || (ctype == 3 && pal == null)) return null;
			byte[] raw;
			try
			{
				idat.Position = 0;
				using (var z = new ZLibStream(idat, CompressionMode.Decompress)) using (var m = new MemoryStream()) { z.CopyTo(m); raw = m.ToArray(); }
			}
			catch (InvalidDataException) { return null; }
			int stride = w * channels;
			if (raw.Length < (stride + 1) * h) return null;
			byte[] cur = new byte[stride], prev = new byte[stride];
			Color32[] px = new Color32[w * h];
			for (int y = 0; y < h; y++)
			{
				int f = raw[y * (stride + 1)], o = y * (stride + 1) + 1;
				for (int i = 0; i < stride; i++)
				{
					int a = i >= channels ? cur[i - channels] : 0, b = prev[i], c = i >= channels ? prev[i - channels] : 0, x = raw[o + i];
					switch (f)
					{
						case 1: x += a; break;
						case 2: x += b; break;
						case 3: x += (a + b) >> 1; break;
						case 4: int pp = a + b - c, pa = Math.Abs(pp - a), pb = Math.Abs(pp - b), pc = Math.Abs(pp - c); x += pa <= pb && pa <= pc ? a : pb <= pc ? b : c; break;
					}
					cur[i] = (byte)x;
				}
				for (int xi = 0; xi < w; xi++)
				{
					int s = xi * channels; Color32 col;
					switch (ctype)
					{
						case 0: col = new Color32(cur[s], cur[s], cur[s], 255); break;
						case 2: col = new Color32(cur[s], cur[s + 1], cur[s + 2], 255); break;
						case 3: int k = cur[s]; col = new Color32(pal[k * 3], pal[k * 3 + 1], pal[k * 3 + 2], trns != null && k < trns.Length ? trns[k] : (byte)255); break;
						case 4: col = new Color32(cur[s], cur[s], cur[s], cur[s + 1]); break;
						default: col = new Color32(cur[s], cur[s + 1], cur[s + 2], cur[s + 3]); break;
					}
					px[(h - 1 - y) * w + xi] = col;
				}
				byte[] t = prev; prev = cur; cur = t;
			}
			return px;
		}
	}
}
