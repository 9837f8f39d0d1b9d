using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Singleton Pool of Render Textures. It can instance many pools depending on the Texture size and format.
/// 
/// IMPORTANT NOTE:
/// 
/// Unity seems to have some issues with some Textures and avoid us to create many Textures of some given sizes (aka width and height).
/// 
/// As far as I know, this limit is basically 256KB. So in the case of Textures of 32 bits per pixel format, we cannot create more than 8x8 texture.
/// </summary>
public static class RenderTexturePool
{
	/// <summary>
	/// Class to define a Texture Info used as key of the 'pools' dictionary
	/// </summary>
	private class TextureInfo
	{
		public TextureInfo(int width, int height, RenderTextureFormat format)
		{
			Width = width;
			Height = height;
			Format = format;
		}
		
		public int Width { get; private set; }
		public int Height { get; private set; }
		public RenderTextureFormat Format { get; private set; }
		
		/// <summary>
		/// Two keys are equal only when width, height and format all match, so each combination
		/// gets its own pool.
		/// </summary>
		public override bool Equals (object obj)
		{
			TextureInfo info = obj as TextureInfo;
			if(info == null)
			{
				return false;
			}
			
			return this.Width == info.Width && this.Height == info.Height && this.Format == info.Format;
		}
		
		public override int GetHashCode ()
		{
			// Consistent with Equals, since equal keys have equal sums; 64x32 and 32x64 share a
			// hash and are then told apart by Equals.
			return Width + Height;
		}
	}
	
	/// <summary>
	/// One pool per size and format; created textures come from RenderToTextureHelper and are
	/// unloaded through ResourcesHelper when the pool deletes them.
	/// </summary>
	private class TPool : AbstractPool<RenderTexture>
	{
		private int width;
		private int height;
		private RenderTextureFormat format;
		
		public TPool(int width, int height, RenderTextureFormat format)
		{
			this.width = width;
			this.height = height;
			this.format = format;
		}
		
		protected override RenderTexture CreateElement()
		{
			return RenderToTextureHelper.CreateTexture(width, height, format);
		}
		
		protected override void Delete(RenderTexture element)
		{
			ResourcesHelper.UnloadAsset(element, false);
		}
	}
	
	/// <summary>
	/// Dictionary of TPools indexed by TextureInfo.
	/// </summary>
	private static Dictionary<TextureInfo, TPool> pools = new Dictionary<TextureInfo, TPool>();
	
	/// <summary>
	/// Creates a Texture with the same size of the screen. 
	/// It works similar to TexturePool.PopFullscreen, but allowing to set the format.
	/// </summary>
	/// <returns>The <see cref="RenderTexture"/>.</returns>
	public static RenderTexture PopFullscreen()
	{
		return PopFullscreen(true);
	}
	
	/// <summary>
	/// Creates a Texture with the same size of the screen. 
	/// It works similar to TexturePool.PopFullscreen, but allowing to set the format.
	/// </summary>
	/// <returns>The <see cref="RenderTexture"/>.</returns>
	/// <param name="transparent">If set to <c>true</c> transparent.</param>
	public static RenderTexture PopFullscreen(bool transparent)
	{
		// Uses the screen size at call time, so after a resolution change it maps to a different
		// pool.
		return Pop(Screen.width, Screen.height, transparent);
	}
	
	/// <summary>
	/// Creates a Texture with the same size of the screen. 
	/// It works similar to TexturePool.PopFullscreen, but allowing to customize the format.
	/// </summary>
	/// <returns>The <see cref="RenderTexture"/>.</returns>
	/// <param name="format">Render texture format.</param>
	public static RenderTexture PopFullscreen(RenderTextureFormat format)
	{
		return Pop(Screen.width, Screen.height, format);
	}
	
	/// <summary>
	/// Creates a RenderTexture with the given size. 
	/// It works similar to TexturePool.Pop, but allowing to set the format.
	/// </summary>
	/// <returns>The <see cref="RenderTexture"/>.</returns>
	/// <param name="width">Width.</param>
	/// <param name="height">Height.</param>
	/// <param name="transparent">If set to <c>true</c> transparent.</param>
	public static RenderTexture Pop(int width, int height, bool transparent)
	{
		// 16-bit formats: ARGB4444 when alpha is needed, RGB565 otherwise.
		return Pop(width, height, transparent ? RenderTextureFormat.ARGB4444 : RenderTextureFormat.RGB565);
	}
	
	/// <summary>
	/// Creates a RenderTexture with the given size. 
	/// It works similar to TexturePool.Pop, but allowing to set the format.
	/// </summary>
	/// <returns>The <see cref="RenderTexture"/>.</returns>
	/// <param name="width">Width.</param>
	/// <param name="height">Height.</param>
	/// <param name="format">Render texture format.</param>
	public static RenderTexture Pop(int width, int height, RenderTextureFormat format)
	{
		// A new key is built on every call; lookup relies on Equals and GetHashCode, not on the
		// instance.
		TextureInfo info = new TextureInfo(width, height, format);
		CreatePoolIfNeeded(info);
		return pools[info].Pop();
	}
	
	/// <summary>
	/// Pushes the specified RenderTexture into the given pool (equivalent to Untake).
	/// </summary>
	/// <param name="texture">Texture.</param>
	public static void Push(RenderTexture texture)
	{
		// Null is ignored, so callers may push a texture they never got.
		if(texture == null)
		{
			return;
		}
		
		// The pool is found from the texture's own size and format, so a texture made outside this
		// pool joins the matching pool.
		TextureInfo info = new TextureInfo(texture.width, texture.height, texture.format);
		CreatePoolIfNeeded(info);
		pools[info].Push(texture);
	}
	
	/// <summary>
	/// Pushes and destroy the given texture.
	/// </summary>
	/// <param name="texture">Texture.</param>
	public static void PushAndDestroy(RenderTexture texture)
	{
		if(texture == null)
		{
			return;
		}
		
		TextureInfo info = new TextureInfo(texture.width, texture.height, texture.format);
		CreatePoolIfNeeded(info);
		// The pool is created first if needed, so the delete goes through the pool's Delete
		// override.
		pools[info].PushAndDestroy(texture);
	}
	
	/// <summary>
	/// Clears all the pools.
	/// </summary>
	public static void Clear()
	{
		// Clears each pool but keeps the pool entries in the dictionary.
		foreach(TPool pool in pools.Values)
		{
			pool.Clear();
		}
	}
	
	/// <summary>
	/// Gets the created elements of all the pools.
	/// </summary>
	/// <value>The created count.</value>
	public static int CreatedCount
	{
		get
		{
			int c = 0;
			foreach(TPool p in pools.Values)
			{
				c += p.CreatedCount;
			}
			return c;
		}
	}
	
	/// <summary>
	/// Gets total count of the elements in all the pools.
	/// </summary>
	/// <value>The count.</value>
	public static int Count
	{
		get
		{
			int c = 0;
			foreach(TPool p in pools.Values)
			{
				c += p.Count;
			}
			return c;
		}
	}
	
	/// <summary>
	/// Checks whether if the given pool for the given size and format already exists, and creates it if needed.
	/// </summary>
	/// <param name="info">Info.</param>
	private static void CreatePoolIfNeeded(TextureInfo info)
	{
		// Lazily creates a pool the first time a key is seen; pools are never removed.
		if(!pools.ContainsKey(info))
		{
			pools.Add(info, new TPool(info.Width, info.Height, info.Format));
		}
	}
}
