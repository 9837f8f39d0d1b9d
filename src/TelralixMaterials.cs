using UnityEngine;

/// <summary>
/// Class containing the Material references for each specific Material in the shader file that comes along with the library.
/// </summary>
public static class TelralixMaterials
{
	/// <summary>
	/// Gets the pixel perfect shader (that is a shader that looks like the original image without any stretch).
	/// </summary>
	/// <param name="colorize">If set to <c>true</c> you get the colorize version, which allows to apply color and alpha with vertex colors.</param>
	public static Shader GetPixelPerfectShader(bool colorize)
	{
		// Shader.Find returns null when the shader is missing from the build, for example when
		// nothing references it.
		string shaderName = colorize ? "Telralix/PixelPerfectColorize" : "Telralix/PixelPerfect";
		return Shader.Find(shaderName);
	}
	
	/// <summary>
	/// Gets the pixel perfect material (that is a shader that looks like the original image without any stretch).
	/// </summary>
	/// <param name="colorize">If set to <c>true</c> you get the colorize version, which allows to apply color and alpha with vertex colors.</param>
	public static Material GetPixelPerfectMaterial(bool colorize)
	{
		// A new Material on each call; the caller owns it and has to destroy it.
		return new Material(GetPixelPerfectShader(colorize));
	}
}
