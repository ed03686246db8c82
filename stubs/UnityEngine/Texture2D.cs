// Stand-in for the Unity engine: a 2D texture whose pixels are kept in memory (nothing is drawn).
using System;

namespace UnityEngine
{
	public class Texture2D : Texture
	{
		Color[] pixels;

		// A blank texture, as a missing asset gives.
		public Texture2D() : this(128, 128)
		{
		}

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		Color[] Pixels
		{
			get
			{
				if (pixels == null || pixels.Length != width * height)
				{
					pixels = new Color[width * height];
					Array.Fill(pixels, Color.white);
				}
				return pixels;
			}
		}

		public Color GetPixel(int x, int y)
		{
			x = Math.Clamp(x, 0, width - 1);
			y = Math.Clamp(y, 0, height - 1);
			return Pixels[y * width + x];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= width || y >= height)
				return;
			Pixels[y * width + x] = color;
		}

		// Row by row from the lower left corner.
		public Color[] GetPixels()
		{
			return (Color[])Pixels.Clone();
		}

		public void SetPixels(Color[] colors)
		{
			Array.Copy(colors, Pixels, Math.Min(colors.Length, Pixels.Length));
		}

		// Uploading to the graphics card: nothing to do here.
		public void Apply()
		{
		}

		// Takes the size from a PNG or JPEG header; the pixels stay blank (no image decoding).
		public bool LoadImage(byte[] data)
		{
			int w;
			int h;
			if (!ReadImageSize(data, out w, out h))
				return false;
			width = w;
			height = h;
			pixels = null;
			return true;
		}

		static bool ReadImageSize(byte[] d, out int w, out int h)
		{
			w = h = 0;
			if (d == null || d.Length < 24)
				return false;
			if (d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
			{
				w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
				h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
				return w > 0 && h > 0;
			}
			if (d[0] == 0xFF && d[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < d.Length)
				{
					if (d[i] != 0xFF)
						return false;
					byte marker = d[i + 1];
					int length = (d[i + 2] << 8) | d[i + 3];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
					{
						h = (d[i + 5] << 8) | d[i + 6];
						w = (d[i + 7] << 8) | d[i + 8];
						return w > 0 && h > 0;
					}
					i += 2 + length;
				}
			}
			return false;
		}
	}
}
