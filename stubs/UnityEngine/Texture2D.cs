// Stand-in for UnityEngine.Texture2D: a real pixel array of a size and format; Apply uploads nothing.
namespace UnityEngine
{
	public class Texture2D : Texture
	{
		private Color[] pixels;

		public TextureFormat format;
		public int mipmapCount = 1;
		public FilterMode filterMode = FilterMode.Bilinear;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			this.format = format;
			for(int size = System.Math.Max(width, height); mipmap && size > 1; size /= 2)
			{
				mipmapCount++;
			}
			pixels = new Color[width * height];
		}

		public Color GetPixel(int x, int y)
		{
			return pixels[y * width + x];
		}

		public void SetPixel(int x, int y, Color color)
		{
			pixels[y * width + x] = color;
		}

		public Color[] GetPixels()
		{
			return (Color[])pixels.Clone();
		}

		/// <summary>
		/// The block of pixels, row by row from the bottom left.
		/// </summary>
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			var block = new Color[blockWidth * blockHeight];
			for(int j = 0; j < blockHeight; j++)
			{
				System.Array.Copy(pixels, (y + j) * width + x, block, j * blockWidth, blockWidth);
			}
			return block;
		}

		public void SetPixels(Color[] colors)
		{
			colors.CopyTo(pixels, 0);
		}

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			for(int j = 0; j < blockHeight; j++)
			{
				System.Array.Copy(colors, j * blockWidth, pixels, (y + j) * width + x, blockWidth);
			}
		}

		public void Apply()
		{
		}

		/// <summary>
		/// Copies a block of RenderTexture.active into the texture, its bottom left at (destX, destY).
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			RenderTexture from = RenderTexture.active;
			for(int j = 0; j < (int)source.height; j++)
			{
				System.Array.Copy(from.Pixels, ((int)source.y + j) * from.width + (int)source.x, pixels, (destY + j) * width + destX, (int)source.width);
			}
		}
	}
}
