// Stand-in for UnityEngine.MeshRenderer: the renderer of a mesh or a text mesh.
namespace UnityEngine
{
	public class MeshRenderer : Renderer
	{
	}
}
