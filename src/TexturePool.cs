using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Singleton Pool of Textures. It can instance many pools depending on the Texture size and format.
/// 
/// IMPORTANT NOTE:
/// 
/// Unity seems to have some issues with some Textures and avoid us to create many Textures of some given sizes (aka width and height).
/// 
/// As far as I know, this limit is basically 256KB. So in the case of Textures of 32 bits per pixel format, we cannot create more than 8x8 texture.
/// </summary>
public static class TexturePool
{
	/// <summary>
	/// Class to define a Texture Info used as key of the 'pools' dictionary.
	/// </summary>
	private class TextureInfo
	{
		public TextureInfo(int width, int height, TextureFormat format, bool mipmap)
		{
			Width = width;
			Height = height;
			Format = format;
			Mipmap = mipmap;
		}
		
		public int Width { get; private set; }
		public int Height { get; private set; }
		public TextureFormat Format { get; private set; }
		public bool Mipmap { get; private set; }
		
		public override bool Equals (object obj)
		{
			TextureInfo info = obj as TextureInfo;
			if(info == null)
			{
				return false;
			}
			
			// Mipmap is part of the key, so a texture with mipmaps and one without never share a
			// pool.
			return this.Width == info.Width && this.Height == info.Height && this.Format == info.Format && this.Mipmap == info.Mipmap;
		}
		
		public override int GetHashCode ()
		{
			// Hash ignores format and mipmap; Equals tells such keys apart.
			return Width + Height;
		}
	}
	
	/// <summary>
	/// Inner class defining the TPool.
	/// </summary>
	private class TPool : AbstractPool<Texture2D>
	{
		private int width;
		private int height;
		private TextureFormat format;
		private bool mipmap;
		
		public TPool(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			this.format = format;
			this.mipmap = mipmap;
		}
		
		protected override Texture2D CreateElement()
		{
			return TextureHelper.CreateTexture(width, height, format, mipmap);
		}
	}
	
	/// <summary>
	/// Dictionary of TPools indexed by TextureInfo.
	/// </summary>
	private static Dictionary<TextureInfo, TPool> pools = new Dictionary<TextureInfo, TPool>();
	
	/// <summary>
	/// Creates a Texture with the same size of the screen. 
	/// This is the easier and faster way to create a Texture2D compatible with Image components and of proper size to capture the screen (via Postcards, for instance)
	/// without applying any special scaling.
	/// </summary>
	/// <returns>The <see cref="Texture2D"/>.</returns>
	public static Texture2D PopFullscreen()
	{
	    // Defaults to a transparent format with no mipmaps.
	    return PopFullscreen(true, false);
	}
	
	/// <summary>
	/// Creates a Texture with the same size of the screen.
	/// This is the easier and faster way to create a Texture2D compatible with Image components and of proper size to capture the screen (via Postcards, for instance)
	/// without applying any special scaling.
	/// </summary>
	/// <returns>The <see cref="Texture2D"/>.</returns>
	/// <param name="transparent">If set to <c>true</c> transparent.</param>
	/// <param name="mipmap">If set to <c>true</c> mipmap.</param>
	public static Texture2D PopFullscreen(bool transparent, bool mipmap)
	{
		return Pop(Screen.width, Screen.height, transparent, mipmap);
	}
	
	/// <summary>
	/// Creates a Texture with the same size of the screen.
	/// This is the easier and faster way to create a Texture2D compatible with Image components and of proper size to capture the screen (via Postcards, for instance)
	/// without applying any special scaling.
	/// </summary>
	/// <returns>The <see cref="Texture2D"/>.</returns>
	/// <param name="format">Texture format.</param>
	public static Texture2D PopFullscreen(TextureFormat format)
	{
		return PopFullscreen(format, false);
	}
	
	/// <summary>
	/// Creates a Texture with the same size of the screen.
	/// This is the easier and faster way to create a Texture2D compatible with Image components and of proper size to capture the screen (via Postcards, for instance)
	/// without applying any special scaling.
	/// </summary>
	/// <returns>The <see cref="Texture2D"/>.</returns>
	/// <param name="format">Texture format.</param>
	public static Texture2D PopFullscreen(TextureFormat format, bool mipmap)
	{
		return Pop(Screen.width, Screen.height, format, mipmap);
	}
	
	/// <summary>
	/// Creates a Texture with the specified width and height.
	/// </summary>
	/// <returns>The <see cref="Texture2D"/>.</returns>
	/// <param name="width">Width in pixels.</param>
	/// <param name="height">Height in pixels.</param>
	/// <param name="transparent">If the texture should support per-pixel alpha channel.</param>
	public static Texture2D Pop(int width, int height, bool transparent)
	{
		return Pop(width, height, transparent, false);
	}
	
	/// <summary>
	/// Creates a Texture with the specified width and height.
	/// </summary>
	/// <returns>The <see cref="Texture2D"/>.</returns>
	/// <param name="width">Width in pixels.</param>
	/// <param name="height">Height in pixels.</param>
	/// <param name="transparent">If the texture should support per-pixel alpha channel.</param>
	public static Texture2D Pop(int width, int height, bool transparent, bool mipmap)
	{
		return Pop(width, height, transparent ? TextureHelper.DefaultTransparentFormat : TextureHelper.DefaultNontransparentFormat, mipmap);
	}
	
	/// <summary>
	/// Creates a Texture with the specified width and height and format.
	/// </summary>
	/// <returns>The <see cref="Texture2D"/>.</returns>
	/// <param name="width">Width in pixels.</param>
	/// <param name="height">Height in pixels.</param>
	/// <param name="format">Texture Format.</param>
	public static Texture2D Pop(int width, int height, TextureFormat format)
	{
		return Pop(width, height, format, false);
	}
	
	/// <summary>
	/// Creates a Texture with the specified width and height and format.
	/// </summary>
	/// <returns>The <see cref="Texture2D"/>.</returns>
	/// <param name="width">Width in pixels.</param>
	/// <param name="height">Height in pixels.</param>
	/// <param name="format">Texture Format.</param>
	public static Texture2D Pop(int width, int height, TextureFormat format, bool mipmap)
	{
		TextureInfo info = new TextureInfo(width, height, format, mipmap);
		CreatePoolIfNeeded(info);
		return pools[info].Pop();
	}
	
	/// <summary>
	/// Pushes the specified texture into the given pool (equivalent to Release).
	/// </summary>
	/// <param name="texture">Texture.</param>
	public static void Push(Texture2D texture)
	{
		if(texture == null)
		{
			return;
		}
		
		// Mipmap is inferred from mipmapCount; a 1x1 texture created with mipmaps still has a
		// count of 1, so it lands in the pool for textures without mipmaps.
		TextureInfo info = new TextureInfo(texture.width, texture.height, texture.format, texture.mipmapCount > 1);
		CreatePoolIfNeeded(info);
		pools[info].Push(texture);
	}
	
	/// <summary>
	/// Clears all the pools.
	/// </summary>
	public static void Clear()
	{
		foreach(TPool pool in pools.Values)
		{
			pool.Clear();
		}
	}
	
	/// <summary>
	/// Checks whether if the given pool for the given size and format already exists, and creates it if needed.
	/// </summary>
	/// <param name="info">Info.</param>
	private static void CreatePoolIfNeeded(TextureInfo info)
	{
		if(!pools.ContainsKey(info))
		{
			// Lazily creates a pool per key; pools live until the application ends.
			pools.Add(info, new TPool(info.Width, info.Height, info.Format, info.Mipmap));
		}
	}
}
