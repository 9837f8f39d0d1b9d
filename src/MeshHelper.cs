using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds meshes at run time. A cheese mesh is a rectangle, centred on its object, with cut-out holes.
/// </summary>
public static class MeshHelper
{
	public enum CutoutShape
	{
		Rectangle
	}

	/// <summary>
	/// A hole: its centre and size as fractions of the mesh, from the bottom left.
	/// </summary>
	public class Cutout
	{
		public float X;
		public float Y;
		public float Width;
		public float Height;
		public CutoutShape Shape;

		public Cutout(float x, float y, float width, float height, CutoutShape shape)
		{
			X = x;
			Y = y;
			Width = width;
			Height = height;
			Shape = shape;
		}
	}

	/// <summary>
	/// An object with a mesh of the size that covers everything but the holes: the rectangle is cut along
	/// every hole edge and each piece outside all holes becomes a quad.
	/// </summary>
	public static GameObject CreateCheeseMeshGameObject(float width, float height, Cutout[] holes)
	{
		var xs = new List<float> { 0f, 1f };
		var ys = new List<float> { 0f, 1f };
		foreach(Cutout hole in holes)
		{
			xs.Add(Mathf.Clamp(hole.X - 0.5f * hole.Width, 0f, 1f));
			xs.Add(Mathf.Clamp(hole.X + 0.5f * hole.Width, 0f, 1f));
			ys.Add(Mathf.Clamp(hole.Y - 0.5f * hole.Height, 0f, 1f));
			ys.Add(Mathf.Clamp(hole.Y + 0.5f * hole.Height, 0f, 1f));
		}
		xs.Sort();
		ys.Sort();
		var vertices = new List<Vector3>();
		var triangles = new List<int>();
		for(int i = 0; i + 1 < xs.Count; i++)
		{
			for(int j = 0; j + 1 < ys.Count; j++)
			{
				if(xs[i + 1] <= xs[i] || ys[j + 1] <= ys[j] || InHole(0.5f * (xs[i] + xs[i + 1]), 0.5f * (ys[j] + ys[j + 1]), holes))
				{
					continue;
				}
				int first = vertices.Count;
				vertices.Add(new Vector3((xs[i] - 0.5f) * width, (ys[j] - 0.5f) * height, 0f));
				vertices.Add(new Vector3((xs[i] - 0.5f) * width, (ys[j + 1] - 0.5f) * height, 0f));
				vertices.Add(new Vector3((xs[i + 1] - 0.5f) * width, (ys[j + 1] - 0.5f) * height, 0f));
				vertices.Add(new Vector3((xs[i + 1] - 0.5f) * width, (ys[j] - 0.5f) * height, 0f));
				triangles.AddRange(new[] { first, first + 1, first + 2, first, first + 2, first + 3 });
			}
		}
		var mesh = new Mesh();
		mesh.vertices = vertices.ToArray();
		mesh.triangles = triangles.ToArray();
		mesh.RecalculateBounds();
		var go = new GameObject("CheeseMesh");
		go.AddComponent<MeshFilter>().sharedMesh = mesh;
		go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit/Transparent Colored"));
		return go;
	}

	private static bool InHole(float x, float y, Cutout[] holes)
	{
		foreach(Cutout hole in holes)
		{
			if(Mathf.Abs(x - hole.X) < 0.5f * hole.Width && Mathf.Abs(y - hole.Y) < 0.5f * hole.Height)
			{
				return true;
			}
		}
		return false;
	}
}
