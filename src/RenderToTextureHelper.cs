using UnityEngine;

/// <summary>
/// Creates render textures and renders a part of the world into them with a camera, one texture pixel
/// per screen pixel (the RenderTexture twin of TextureHelper).
/// </summary>
public static class RenderToTextureHelper
{
	public static RenderTexture CreateTexture(int width, int height, RenderTextureFormat format)
	{
		return new RenderTexture(width, height, 0, format);
	}

	/// <summary>
	/// A texture of the size the world area takes on screen through the camera.
	/// </summary>
	public static RenderTexture CreatePixelPerfectTexture(Camera camera, Vector2 worldSize, bool transparent)
	{
		int width, height;
		TextureHelper.GetPixelPerfectTextureSize(camera, worldSize, out width, out height);
		return CreateTexture(width, height, transparent ? RenderTextureFormat.ARGB32 : RenderTextureFormat.RGB565);
	}

	/// <summary>
	/// Renders the world area centred at worldPosition through the orthographic camera into the texture,
	/// then restores the camera. A missing texture, or one of another size, is replaced by a new one.
	/// </summary>
	public static void RenderPixelPerfect(Camera camera, Vector3 worldPosition, Vector2 worldSize, ref RenderTexture texture)
	{
		int width, height;
		TextureHelper.GetPixelPerfectTextureSize(camera, worldSize, out width, out height);
		if(texture == null || texture.width != width || texture.height != height)
		{
			RenderTextureFormat format = texture != null ? texture.format : RenderTextureFormat.ARGB32;
			if(texture != null)
			{
				texture.Release();
			}
			texture = CreateTexture(width, height, format);
		}
		Vector3 position = camera.transform.position;
		float size = camera.orthographicSize;
		RenderTexture target = camera.targetTexture;
		camera.transform.position = new Vector3(worldPosition.x, worldPosition.y, position.z);
		camera.orthographicSize = 0.5f * worldSize.y;
		camera.targetTexture = texture;
		camera.Render();
		camera.targetTexture = target;
		camera.orthographicSize = size;
		camera.transform.position = position;
	}
}
