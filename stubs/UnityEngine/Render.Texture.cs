// Stand-in for the Unity engine: textures (blank placeholders that keep their size, pixels and bytes; nothing is drawn).
using System;
using System.IO;

namespace UnityEngine
{
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }

	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12 }

	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7 }

	public class Texture : Object
	{
		protected int w, h;

		public virtual int width { get => w; set => w = value; }
		public virtual int height { get => h; set => h = value; }
		public FilterMode filterMode = FilterMode.Bilinear;
		public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
		public int anisoLevel = 1;

		public Texture() { }
	}

	public class Texture2D : Texture
	{
		public TextureFormat format = TextureFormat.RGBA32;
		public bool mipmap;
		Color[] pixels; // made on the first write; null reads as clear pixels
		byte[] imageBytes; // the encoded image last loaded

		public Texture2D() : this(2, 2) { }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			w = Math.Max(0, width);
			h = Math.Max(0, height);
			this.format = format;
			this.mipmap = mipmap;
		}

		/// <summary>
		/// Setting width or height does nothing; in Unity a Texture2D changes its size only through
		/// Resize or LoadImage.
		/// </summary>
		public override int width { get => w; set { } }
		public override int height { get => h; set { } }

		Color[] Pixels()
		{
			if (pixels == null || pixels.Length != w * h)
				pixels = new Color[w * h];
			return pixels;
		}

		public Color GetPixel(int x, int y)
		{
			if (pixels == null || w == 0 || h == 0)
				return new Color(0f, 0f, 0f, 0f);
			// wrapped or clamped as the texture says
			if (wrapMode == TextureWrapMode.Clamp)
			{
				x = Math.Clamp(x, 0, w - 1);
				y = Math.Clamp(y, 0, h - 1);
			}
			else
			{
				x = ((x % w) + w) % w;
				y = ((y % h) + h) % h;
			}
			return pixels[y * w + x];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= w || y >= h)
				return;
			Pixels()[y * w + x] = color;
		}

		public Color[] GetPixels() => GetPixels(0, 0, w, h);

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			var result = new Color[Math.Max(0, blockWidth) * Math.Max(0, blockHeight)];
			if (pixels == null)
				return result;
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
					result[j * blockWidth + i] = GetPixel(x + i, y + j);
			return result;
		}

		public void SetPixels(Color[] colors) => SetPixels(0, 0, w, h, colors);

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			if (colors == null || colors.Length < blockWidth * blockHeight)
				throw new ArgumentException("SetPixels: the array holds too few pixels");
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
					SetPixel(x + i, y + j, colors[j * blockWidth + i]);
		}

		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

		// Reads the size from a PNG (IHDR) or JPEG (SOF) header and keeps the bytes; the pixels stay blank.
		public bool LoadImage(byte[] data) => LoadImage(data, false);

		public bool LoadImage(byte[] data, bool markNonReadable)
		{
			if (!ImageSize(data, out int iw, out int ih))
				return false;
			w = iw;
			h = ih;
			pixels = null;
			imageBytes = data;
			format = TextureFormat.RGBA32;
			return true;
		}

		internal static bool ImageSize(byte[] d, out int iw, out int ih)
		{
			iw = ih = 0;
			if (d == null)
				return false;
			if (d.Length >= 24 && d[0] == 0x89 && d[1] == (byte)'P' && d[2] == (byte)'N' && d[3] == (byte)'G'
				&& d[12] == (byte)'I' && d[13] == (byte)'H' && d[14] == (byte)'D' && d[15] == (byte)'R')
			{
				iw = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
				ih = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
				return iw > 0 && ih > 0;
			}
			if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
			{
				// JPEG: walk the segments to a start-of-frame marker
				int p = 2;
				while (p + 9 < d.Length)
				{
					if (d[p] != 0xFF) { p++; continue; }
					int m = d[p + 1];
					if (m == 0xFF) { p++; continue; }
					int len = (d[p + 2] << 8) | d[p + 3];
					if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
					{
						ih = (d[p + 5] << 8) | d[p + 6];
						iw = (d[p + 7] << 8) | d[p + 8];
						return iw > 0 && ih > 0;
					}
					p += 2 + len;
				}
			}
			return false;
		}
	}

	public class RenderTexture : Texture
	{
		public int depth;
		public RenderTextureFormat format = RenderTextureFormat.Default;
		public bool isPowerOfTwo;
		public bool useMipMap;
		public int antiAliasing = 1;
		bool created;

		public static RenderTexture active;

		public RenderTexture() : this(256, 256, 24) { }
		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			w = width;
			h = height;
			this.depth = depth;
			this.format = format;
		}

		/// <summary>
		/// Create and Release only set a flag here; Unity makes and frees the texture's hardware
		/// buffers.
		/// </summary>
		public bool Create() { created = true; return true; }
		public void Release() { created = false; }
		public bool IsCreated() => created;
	}
}
