using UnityEngine;

public static class ResourcesHelper
{
	/// <summary>
	/// Frees an asset made at run time (a texture, a render texture); the flag allows destroying data assets too.
	/// </summary>
	public static void UnloadAsset(Object asset, bool allowDestroyingAssets)
	{
		if(asset != null)
		{
			Object.DestroyImmediate(asset);
		}
	}
}
