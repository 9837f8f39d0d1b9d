using System;
using UnityEngine;

/// <summary>
/// This helper allows to apply special rendering Effects into a given Texture2D.
/// 
/// The prefab MiraRioRenderPlane has specified the default Layer and Camera to be used with these Effects.
/// You can use different planes and cameras from these but remember to check them later for the rendering process (setting proper targetTexture, matrices, etc).
/// </summary>
public static class TextureEffectHelper
{
	/// <summary>
	/// Prototype for methods handling phases of Texture rendering
	/// </summary>
	public delegate void TextureRenderingPhaseDelegate(RenderTexture tex, GameObject renderPlane, Camera camera);
	
	/// <summary>
	/// Applies a Rendering effect to the specified texture.
	/// 
	/// The 'beforeRender' and 'afterRender' methods are in most cases used to setup some Material configuration between the phases of the rendering execution
	/// 
	/// This is a heavy process. USe sparely.
	/// </summary>
	public static void AddEffectToTexture(ref Texture2D texture, 
	                                      TextureRenderingPhaseDelegate beforeRender, 
	                                      TextureRenderingPhaseDelegate afterRender)
	{
		// ARGB32 target the same size as the source, so ReadPixels below copies the whole texture
		// one to one.
		RenderTexture renderTex = RenderTexturePool.Pop(texture.width, texture.height, RenderTextureFormat.ARGB32);
		
		// Placed far from the origin so that other cameras are unlikely to see the plane.
		GameObject renderPlane = UnityEngine.Object.Instantiate(Resources.Load("MiraRioRenderPlane") as GameObject, 
			new Vector3(1000, 10000, 10000), Quaternion.identity) as GameObject;

		float aspect = (float)texture.width / texture.height; 
		// Scales the plane width to the texture's aspect ratio; a 512x256 texture gives a scale of
		// 2 x 1.
		renderPlane.transform.localScale = new Vector3(aspect, 1, 1);

		// Sets sharedMaterial, so the change reaches every user of that material asset.
		renderPlane.GetComponent<Renderer>().sharedMaterial.mainTexture = texture;
		Camera renderCamera = renderPlane.transform.FindChild("Camera").GetComponent<Camera>();
		renderCamera.targetTexture = renderTex;
		
		if(beforeRender != null) beforeRender(renderTex, renderPlane, renderCamera);
		
		// Renders once on demand into renderTex, between the two callbacks.
		renderCamera.Render();
		
		if(afterRender != null) afterRender(renderTex, renderPlane, renderCamera);
		
		// Copy from RenderTexture to Texture2D
		RenderTexture.active = renderTex;
		// Reads from RenderTexture.active into the given texture; the texture has to be readable
		// and of a format ReadPixels accepts. Apply is not called, so the GPU copy is not updated
		// here.
		texture.ReadPixels(new Rect(0, 0, texture.width, texture.height), 0, 0);
		// Resetting to null keeps later renders from reading or writing this target.
		RenderTexture.active = null;
		RenderTexturePool.Push(renderTex);
		UnityEngine.Object.Destroy(renderPlane);
	}
}
