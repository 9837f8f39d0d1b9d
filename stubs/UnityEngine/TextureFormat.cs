// Stand-in for UnityEngine.TextureFormat: the formats this project asks for.
namespace UnityEngine
{
	public enum TextureFormat
	{
		ARGB32 = 5,
		RGBA32 = 4,
		RGB565 = 7
	}
}
