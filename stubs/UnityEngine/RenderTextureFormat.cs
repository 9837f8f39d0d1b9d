// Stand-in for UnityEngine.RenderTextureFormat: the formats this project asks for.
namespace UnityEngine
{
	public enum RenderTextureFormat
	{
		ARGB32,
		RGB565,
		ARGB4444
	}
}
