using UnityEngine;

/// <summary>
/// This helper simplifies texture creation.
/// </summary>
public static class TextureHelper
{
	/// <summary>
	/// Transparent format, supporting transparency
	/// </summary>
	public const TextureFormat DefaultTransparentFormat = TextureFormat.ARGB32;
	
	/// <summary>
	/// Non-transparent format, of 16 bits per pixel.
	/// </summary>
	public const TextureFormat DefaultNontransparentFormat = TextureFormat.RGB565;
	
	private static Camera helperCamera;
	
	/// <summary>
	/// Creates a Texture with the size of the screen.
	/// </summary>
	/// <param name="transparent">If the texture has alpha channel.</param>
	public static Texture2D CreateFullscreenTexture(bool transparent)
	{
		return CreateFullscreenTexture(transparent, false);
	}
	
	/// <summary>
	/// Creates a Texture with the size of the screen, with the given format.
	/// </summary>
	/// <param name="format">Texture format.</param>
	public static Texture2D CreateFullscreenTexture(TextureFormat format)
	{
		return CreateFullscreenTexture(format, false);
	}
	
	/// <summary>
	/// Creates a Texture with the size of the screen.
	/// </summary>
	/// <param name="transparent">If the texture has alpha channel.</param>
	/// <param name="mipmap">Whether to enable mipmapping or not.</param>
	public static Texture2D CreateFullscreenTexture(bool transparent, bool mipmap)
	{
		return CreateFullscreenTexture(transparent ? DefaultTransparentFormat : DefaultNontransparentFormat, mipmap);
	}
	
	/// <summary>
	/// Creates a Texture with the size of the screen, with the given format.
	/// </summary>
	/// <param name="format">Texture format.</param>
	/// <param name="mipmap">Whether to enable mipmapping or not.</param>
	public static Texture2D CreateFullscreenTexture(TextureFormat format, bool mipmap)
	{
		return CreateTexture(Screen.width, Screen.height, format, mipmap);
	}
	
	/// <summary>
	/// Creates a Texture with the same size used by the camera to render a world in a pixel perfect way (that is 1 pixel per 1x1 unit in world space).
	/// </summary>
	/// <param name="transparent">If the texture has alpha channel.</param>
	/// <param name="worldRenderSize">A Vector2 with the world size  that needs to be rendered.</param>
	public static Texture2D CreatePixelPerfectTexture(Camera camera, Vector2 worldRenderSize, bool transparent)
	{
		return CreatePixelPerfectTexture(camera, worldRenderSize, transparent, false);
	}
	
	/// <summary>
	/// Creates a Texture with the same size used by the camera to render a world in a pixel perfect way (that is 1 pixel per 1x1 unit in world space), with given format.
	/// </summary>
	/// <param name="format">Texture format.</param>
	/// <param name="worldRenderSize">A Vector2 with the world size  that needs to be rendered.</param>
	public static Texture2D CreatePixelPerfectTexture(Camera camera, Vector2 worldRenderSize, TextureFormat format)
	{
		return CreatePixelPerfectTexture(camera, worldRenderSize, format, false);
	}
	
	/// <summary>
	/// Creates a Texture with the same size used by the camera to render a world in a pixel perfect way (that is 1 pixel per 1x1 unit in world space).
	/// </summary>
	/// <param name="transparent">If the texture has alpha channel.</param>
	/// <param name="worldRenderSize">The size of the world that needs to be rendered.</param>
	/// <param name="mipmap">Whether to enable mipmapping or not.</param>
	public static Texture2D CreatePixelPerfectTexture(Camera camera, Vector2 worldRenderSize, bool transparent, bool mipmap)
	{
		return CreatePixelPerfectTexture(camera, worldRenderSize, transparent ? DefaultTransparentFormat : DefaultNontransparentFormat, mipmap);
	}
	
	/// <summary>
	/// Creates a Texture with the same size used by the camera to render a world in a pixel perfect way (that is 1 pixel per 1x1 unit in world space), with given format.
	/// </summary>
	/// <param name="format">Texture format.</param>
	/// <param name="worldRenderSize">The size of the world that needs to be rendered.</param>
	/// <param name="mipmap">Whether to enable mipmapping or not.</param>
	public static Texture2D CreatePixelPerfectTexture(Camera camera, Vector2 worldRenderSize, TextureFormat format, bool mipmap)
	{
		int width, height;
		GetPixelPerfectTextureSize(camera, worldRenderSize, out width, out height);
		
		return CreateTexture(width, height, format, mipmap);
	}
	
	/// <summary>
	/// Gets a targer width and height to let the camera see a world with the given size, in a pixel perfect way (that is 1 pixel per 1x1 unit in world space).
	/// </summary>
	/// <param name="camera">The camera.</param>
	/// <param name="worldRenderSize">A Vector2 with the world size  that needs to be rendered.</param>
	/// <param name="width">The resulting width.</param>
	/// <param name="height">The resulting height.</param>
	public static void GetPixelPerfectTextureSize(Camera camera, Vector2 worldRenderSize, out int width, out int height)
	{
		Vector3 cameraSize = PositionHelper.GetSize(camera);
		// Fraction of the camera's view covered by the world area on each axis; a 10 unit width
		// seen by a 20 unit wide camera gives 0.5.
		Vector2 wsFactor = new Vector2(worldRenderSize.x / cameraSize.x, worldRenderSize.y / cameraSize.y);
		
		// The cast truncates: 0.5 of a 1024 px screen gives 512, and 0.333 x 1000 gives 333.
		width = (int)(wsFactor.x * Screen.width);
		height = (int)(wsFactor.y * Screen.height);
	}
	
	/// <summary>
	/// Creates a Texture with a given size.
	/// </summary>
	/// <param name="width">Width.</param>
	/// <param name="height">Height.</param>
	/// <param name="transparent">If the texture has alpha channel.</param>
	public static Texture2D CreateTexture(int width, int height, bool transparent)
	{
		return CreateTexture(width, height, transparent, false);
	}
	
	/// <summary>
	/// Creates a Texture with a given size and format.
	/// </summary>
	/// <param name="width">Width.</param>
	/// <param name="height">Height.</param>
	/// <param name="format">Texture format.</param>
	public static Texture2D CreateTexture(int width, int height, TextureFormat format)
	{
		// Never mipmapped.
		return new Texture2D(width, height, format, false);
	}
	
	/// <summary>
	/// Creates a Texture with a given size.
	/// </summary>
	/// <param name="width">Width.</param>
	/// <param name="height">Height.</param>
	/// <param name="transparent">If the texture has alpha channel.</param>
	/// <param name="mipmap">Whether to enable mipmapping or not.</param>
	public static Texture2D CreateTexture(int width, int height, bool transparent, bool mipmap)
	{
		return CreateTexture(width, height, transparent ? DefaultTransparentFormat : DefaultNontransparentFormat, mipmap);
	}
	
	/// <summary>
	/// Creates a Texture with a given size and format.
	/// </summary>
	/// <param name="width">Width.</param>
	/// <param name="height">Height.</param>
	/// <param name="format">Texture format.</param>
	/// <param name="mipmap">Whether to enable mipmapping or not.</param>
	public static Texture2D CreateTexture(int width, int height, TextureFormat format, bool mipmap)
	{
		// Textures are created on each call; the caller owns them and destroys them when done.
		return new Texture2D(width, height, format, mipmap);
	}
}
