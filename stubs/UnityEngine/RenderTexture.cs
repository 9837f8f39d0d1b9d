// Stand-in for UnityEngine.RenderTexture: a texture a camera renders into; nothing is drawn.
namespace UnityEngine
{
	public class RenderTexture : Texture
	{
		public static RenderTexture active;

		public RenderTextureFormat format;

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			this.width = width;
			this.height = height;
			this.format = format;
		}

		private Color[] pixels;

		/// <summary>
		/// What was rendered into it, row by row from the bottom left; blank until something draws.
		/// </summary>
		internal Color[] Pixels
		{
			get { return pixels ?? (pixels = new Color[width * height]); }
		}

		/// <summary>
		/// Stand-in only: a camera rendered into it since its contents were last discarded.
		/// </summary>
		public bool rendered;

		public void DiscardContents()
		{
			rendered = false;
		}

		public void Release()
		{
			rendered = false;
		}
	}
}
