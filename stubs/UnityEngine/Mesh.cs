// Stand-in for UnityEngine.Mesh: vertices, uv, colours and triangles, with bounds recomputed on request.
namespace UnityEngine
{
	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public Color[] colors = new Color[0];
		public int[] triangles = new int[0];
		public Bounds bounds;

		/// <summary>
		/// Empties the vertices, uv, colours and triangles.
		/// </summary>
		public void Clear()
		{
			vertices = new Vector3[0];
			uv = new Vector2[0];
			colors = new Color[0];
			triangles = new int[0];
		}

		public void SetTriangles(int[] triangles, int submesh)
		{
			this.triangles = triangles;
		}

		/// <summary>
		/// The box around the vertices.
		/// </summary>
		public void RecalculateBounds()
		{
			bounds = vertices.Length > 0 ? new Bounds(vertices[0], Vector3.zero) : new Bounds();
			foreach(Vector3 v in vertices)
			{
				bounds.Encapsulate(v);
			}
		}
	}
}
