// Stand-in for UnityEngine.MeshFilter: the mesh its object's renderer shows; the renderer's bounds follow it.
namespace UnityEngine
{
	public class MeshFilter : Component
	{
		public Mesh sharedMesh;

		public Mesh mesh
		{
			get { return sharedMesh; }
			set { sharedMesh = value; }
		}

		internal override bool TryGetLocalBounds(out Bounds bounds)
		{
			bounds = sharedMesh != null ? sharedMesh.bounds : new Bounds();
			return sharedMesh != null;
		}
	}
}
