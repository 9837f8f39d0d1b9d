using System;
using System.Collections.Generic;
using UnityEngine;


public class GridTexture : MonoBehaviour
{
	public bool AutoResizeInEditor;
	/// <summary>
	/// UVy needs RowHeights.Count + 1 entries and UVx needs ColumnWidths.Length + 1; CreateUV
	/// indexes them per vertex. UVy runs top to bottom from 1 to 0, UVx left to right from 0 to 1.
	/// </summary>
	public List<float> RowHeights = new List<float>(){ 0.5f, 0.5f };
	public float[] ColumnWidths = new float[] { 1.0f };
	public float[] UVx = new float[] { 0.0f, 1.0f };
	public List<float> UVy = new List<float>(){ 1.0f, 0.5f, 0.0f };

	public void Awake()
	{
		Recreate();
	}


	public virtual void Recreate()
	{
		// Cleared first so the old triangles cannot point past the vertices of a smaller grid;
		// vertices are assigned before triangles and UVs so triangle indices and the UV count
		// match the new vertex count when the grid grows.
		Mesh mesh = GetMesh();
		mesh.Clear();
		mesh.vertices = CreateVertices();
		mesh.SetTriangles(CreateTriangles(), 0);
		mesh.uv = CreateUV();
		mesh.RecalculateBounds();
	}


	/// <summary>
	/// Rebuilds positions only, so row and column counts must not have changed since the last
	/// Recreate.
	/// </summary>
	public void Resize()
	{
		Mesh mesh = GetMesh();
		mesh.vertices = CreateVertices();
		mesh.RecalculateBounds();
	}


	public void ChangeUV()
	{
		Mesh mesh = GetMesh();
		mesh.uv = CreateUV();
	}


	public void MakeEqualUVs()
	{
		CalculateEqualUVs();
		Mesh mesh = GetMesh();
		mesh.uv = CreateUV();
	}


	/// <summary>
	/// Keeps the total height and spreads it by each row's UV span. Example: total 1 with UVy {1,
	/// 0.7, 0} gives {0.3, 0.7}.
	/// </summary>
	public void CalculateRowHeightsFromUVs()
	{
		float textureHeight = GetHeight();

		for (int i = 0; i < RowHeights.Count; i++)
		{
			RowHeights[i] = (UVy[i] - UVy[i + 1]) * textureHeight;
		}
	}


	/// <summary>
	/// Example: heights {2, 1, 1} give UVy {1, 0.5, 0.25, 0}. The last entry is forced to 0 so
	/// rounding cannot leave a gap; a total height of zero divides by zero.
	/// </summary>
	public void CalculateUVsFromRowHeights()
	{
		float textureHeight = GetHeight();
		UVy[0] = 1.0f;

		for (int i = 0; i < UVy.Count - 1; i++)
		{
			UVy[i + 1] = UVy[i] - (RowHeights[i] / textureHeight);
		}

		UVy[UVy.Count - 1] = 0.0f;
	}


	public void CalculateColumnWidthsFromUVs()
	{
		float textureWidth = GetWidth();
		for (int i = 0; i < ColumnWidths.Length; i++)
		{
			ColumnWidths[i] = (UVx[i + 1] - UVx[i]) * textureWidth;
		}
	}


	public void CalculateUVsFromColumnWidths()
	{
		float textureWidth = GetWidth();
		UVx[0] = 0.0f;

		for (int i = 0; i < UVx.Length - 1; i++)
		{
			UVx[i + 1] = UVx[i] + ColumnWidths[i] / textureWidth;
		}

		UVx[UVx.Length - 1] = 1.0f;
	}


	public void ScaleToTextureAspect()
	{
		float aspect = (float)GetComponent<Renderer>().sharedMaterial.mainTexture.width / GetComponent<Renderer>().sharedMaterial.mainTexture.height;
		Vector3 scale = transform.localScale;
		// Keeps the y scale and derives x from it.
		scale.x = scale.y * aspect;
		transform.localScale = scale;
		GetMesh().RecalculateBounds();
	}


	public float GetWidth()
	{
		float textureWidth = 0.0f;
		for (int i = 0; i < ColumnWidths.Length; i++)
		{
			textureWidth += ColumnWidths[i];
		}

		return textureWidth;
	}


	public float GetHeight()
	{
		float textureHeight = 0.0f;
		for (int i = 0; i < RowHeights.Count; i++)
		{
			textureHeight += RowHeights[i];
		}

		return textureHeight;
	}


	public void InsertRow(int index, float height, float textureVal)
	{
		RowHeights.Insert(index, height);
		// The new value is the boundary between the inserted row and the row it pushes down; other
		// heights are untouched, so the total height grows.
		UVy.Insert(index + 1, textureVal);
		Recreate();
	}


	/// <summary>
	/// Resizes the 3x3 grid by resizing the corner textures such 
	/// that they are pixel perfect given the screen width and the
	///  the height of the of the camera.
	///  This assumes that the texture resolution is such that the 
	///  pixel is perfect given a screen width, but resize in other.
	///  screen widths.
	///  Note: this is very experimental and I recommend mostly using it only 
	///  for editor generation of the script and not realtime.
	/// </summary>
	/// <param name="camera2D">Camera2D.</param>
	public void Resize3x3GridToBePixelPerfect(Camera camera2D, bool resize = true)
	{
		Resize3x3GridToBePixelPerfect(camera2D, Screen.width, Screen.height, resize);
	}


	public void Resize3x3GridToBePixelPerfect(Camera camera2D, int screenPixelWidth, int screenPixelHeight, bool resize = true)
	{
		// Corner columns and rows take from the middle ones; each call passes false so vertices
		// are rebuilt once at the end.
		ResizeColumnToBePixelPerfect(0, 1, camera2D, screenPixelWidth, false);
		ResizeColumnToBePixelPerfect(2, 1, camera2D, screenPixelWidth, false);
		ResizeRowToBePixelPerfect(0, 1, camera2D, screenPixelHeight, false);
		ResizeRowToBePixelPerfect(2, 1, camera2D, screenPixelHeight, false);

		if (resize)
		{
			Resize();
		}
	}


	public void ResizeColumnToBePixelPerfect(int columnIndex, int columnToResizeIndex, Camera camera2D, bool resize = true)
	{
		ResizeColumnToBePixelPerfect(columnIndex, columnToResizeIndex, camera2D, Screen.width, resize);
	}


	/// <summary>
	/// Grows columnIndex until its on-screen pixel width equals the pixel width of its UV span,
	/// taking the same world width from columnToResizeIndex so the total width is unchanged.
	/// Example: a 256 px texture with a 0.25 UV span gives 64 texels; width 0.5 at scale 1, 1024 px
	/// screen and camera width 10 shows 51.2 px, so 0.125 moves over and the column becomes 0.625.
	/// </summary>
	public void ResizeColumnToBePixelPerfect(int columnIndex, int columnToResizeIndex, Camera camera2D, int screenPixelWidth, bool resize = true)
	{
		float cameraWorldWidth = camera2D.GetSize().x;

		// Get texture information.
		float textureWidth = GetComponent<Renderer>().sharedMaterial.mainTexture.width * Mathf.Abs(UVx[columnIndex + 1] - UVx[columnIndex]);

		// Get where the edge of the texture is.
		float textureScreenWidth = transform.lossyScale.x * ColumnWidths[columnIndex] * screenPixelWidth / cameraWorldWidth;

		// Get the difference between the two widths.
		float textureWidthDifference = textureWidth - textureScreenWidth;

		// Convert this into the difference in screen width.
		float screenWidthDifference = textureWidthDifference * cameraWorldWidth / screenPixelWidth;

		// Take the minimum of this value and the weight of the texture this is going to resize into.
		float resizeWidth = Mathf.Min(screenWidthDifference / transform.lossyScale.x, ColumnWidths[columnToResizeIndex]);

		// Take the smaller of the values.
		ColumnWidths[columnIndex] += resizeWidth;
		ColumnWidths[columnToResizeIndex] -= resizeWidth;

		if (resize)
		{
			Resize();
		}
	}


	public void ResizeRowToBePixelPerfect(int rowIndex, int rowToResizeIndex, Camera camera2D, bool resize = true)
	{
		ResizeRowToBePixelPerfect(rowIndex, rowToResizeIndex, camera2D, Screen.height, resize);
	}


	/// <summary>
	/// Same as the column version, along y, keeping the total height.
	/// </summary>
	public void ResizeRowToBePixelPerfect(int rowIndex, int rowToResizeIndex, Camera camera2D, int screenPixelHeight, bool resize = true)
	{
		float cameraWorldHeight = camera2D.GetSize().y;

		// Get texture information.
		float textureHeight = GetComponent<Renderer>().sharedMaterial.mainTexture.height * Mathf.Abs(UVy[rowIndex + 1] - UVy[rowIndex]);

		// Get where the edge of the texture is.
		float textureScreenHeight = transform.lossyScale.y * RowHeights[rowIndex] * screenPixelHeight / cameraWorldHeight;

		// Get the difference between the two heights.
		float textureHeightDifference = textureHeight - textureScreenHeight;

		// Convert this into the difference in screen height.
		float screenHeightDifference = textureHeightDifference * cameraWorldHeight / screenPixelHeight;

		// Take the minimum of this value and the weight of the texture this is going to resize into.
		float resizeHeight = Mathf.Min(screenHeightDifference / transform.lossyScale.y, RowHeights[rowToResizeIndex]);

		// Take the smaller of the values.
		RowHeights[rowIndex] += resizeHeight;
		RowHeights[rowToResizeIndex] -= resizeHeight;

		if (resize)
		{
			Resize();
		}
	}


	public void ChangeAspectByResizeColumn(float targetAspect, int columnIndex, bool resize = true)
	{
		float currentWidth = 0.0f;
		float currentHeight = 0.0f;

		for (int i = 0; i < ColumnWidths.Length; i++)
		{
			currentWidth += ColumnWidths[i];
		}

		for (int i = 0; i < RowHeights.Count; i++)
		{
			currentHeight += RowHeights[i];
		}

		// One column absorbs the whole change. Example: total height 1, width 1, target 2 adds 1
		// to that column.
		float targetWidth = currentHeight * targetAspect;
		ColumnWidths[columnIndex] += targetWidth - currentWidth;

		if (resize)
		{
			Recreate();
		}
	}


	public void ChangeAspectByResizeRow(float targetAspect, int rowIndex, bool resize = true)
	{
		float currentWidth = 0.0f;
		float currentHeight = 0.0f;

		for (int i = 0; i < ColumnWidths.Length; i++)
		{
			currentWidth += ColumnWidths[i];
		}

		for (int i = 0; i < RowHeights.Count; i++)
		{
			currentHeight += RowHeights[i];
		}

		float targetHeight = currentWidth / targetAspect;
		RowHeights[rowIndex] += targetHeight - currentHeight;

		if (resize)
		{
			Recreate();
		}
	}


	/// <summary>
	/// weights needs at least as many entries as there are columns; extra ones are ignored.
	/// Example: widths {1, 1, 1} and weights {1, 2, 1} give {0.75, 1.5, 0.75}.
	/// </summary>
	public void SetColumnWeightPerserveSize(params float[] weights)
	{
		float totalWeight = 0.0f;
		float totalWidth = 0.0f;

		for (int i = 0; i < ColumnWidths.Length; i++)
		{
			totalWeight += weights[i];
			totalWidth += ColumnWidths[i];
		}

		for (int i = 0; i < ColumnWidths.Length; i++)
		{
			ColumnWidths[i] = weights[i] * totalWidth / totalWeight;
		}

		Recreate();
	}


	public void SetRowWeightPerserveSize(params float[] weights)
	{
		float totalWeight = 0.0f;
		float totalHeight = 0.0f;

		for (int i = 0; i < RowHeights.Count; i++)
		{
			totalWeight += weights[i];
			totalHeight += RowHeights[i];
		}

		for (int i = 0; i < RowHeights.Count; i++)
		{
			RowHeights[i] = weights[i] * totalHeight / totalWeight;
		}

		Recreate();
	}


	private void CalculateEqualUVs()
	{
		float columnCoord = 1.0f / ColumnWidths.Length;
		float rowCoord = 1.0f / RowHeights.Count;
		int verticesInRow = ColumnWidths.Length + 1;
		int verticesInColumn = RowHeights.Count + 1;

		// New arrays sized from the current counts, so this also restores the length rule between
		// UVs and rows or columns.
		UVy = new List<float>(new float[verticesInColumn]);
		UVx = new float[verticesInRow];

		// Set the y coords.
		for (var i = 0; i < verticesInColumn; i++)
		{
			// Endpoints are set exactly rather than computed to avoid float drift.
			if (i == verticesInColumn - 1) 
			{
				UVy[i] = 0.0f;
			}
			else if (i == 0) 
			{
				UVy[i] = 1.0f;
			}
			else 
			{
				UVy[i] = 1.0f - (rowCoord * i);
			}
		}

		// Set the x coords.
		for (var i = 0; i < verticesInRow; i++)
		{
			if (i == verticesInRow - 1)
			{
				UVx[i] = 1.0f;
			}
			else if (i == 0)
			{
				UVx[i] = 0.0f;
			}
			else 
			{
				UVx[i] = columnCoord * i;
			}
		}
	}


	protected Mesh GetMesh()
	{
		MeshFilter meshFilter = GetComponent<MeshFilter>();
		if (meshFilter == null)
		{
			meshFilter = gameObject.AddComponent<MeshFilter>();
		}

		// sharedMesh is read so that no per-object copy of the mesh is made.
		Mesh mesh = meshFilter.sharedMesh;

		if (mesh == null)
		{
			meshFilter.mesh = new Mesh();
			mesh = meshFilter.sharedMesh;
		}

		if (GetComponent<Renderer>() == null)
		{
			gameObject.AddComponent<MeshRenderer>();
		}

		return mesh;
	}


	private Vector3[] CreateVertices()
	{
		// Centres the mesh on the local origin; vertex row 0 is the top edge and y decreases
		// downward.
		float textureX = -GetWidth() * 0.5f;
		float textureY = GetHeight() * 0.5f;

		Vector3[] vertices = new Vector3[(ColumnWidths.Length + 1) * (RowHeights.Count + 1)];
		int verticesInRow = ColumnWidths.Length + 1;

		int vertIndex;

		// Set the vertices.
		for (var y = 0; y < (RowHeights.Count + 1); y++)
		{
			for (var x = 0; x < (ColumnWidths.Length + 1); x++)
			{
				vertIndex = (x + (y * verticesInRow));

				int prevX = vertIndex - 1;
				int prevY = vertIndex - verticesInRow;

				vertices[vertIndex] = new Vector3(textureX, textureY, 0.0f);
				if (x > 0)
				{
					vertices[vertIndex].x = vertices[prevX].x + ColumnWidths[x - 1];
				}

				if (y > 0)
				{
					vertices[vertIndex].y = vertices[prevY].y - RowHeights[y - 1];
				}
			}
		}

		return vertices;
	}


	private int[] CreateTriangles()
	{
		int[] triangles = new int[ColumnWidths.Length * RowHeights.Count * 6];
		int trianglesIndex;
		int verticesInRow = ColumnWidths.Length + 1;

		for (var y = 0; y < RowHeights.Count; y++)
		{
			for (var x = 0; x < ColumnWidths.Length; x++)
			{
				trianglesIndex = (x + (y * ColumnWidths.Length)) * 6;
				// Two triangles per cell: top-left, top-right, bottom-left, then bottom-right,
				// bottom-left, top-right, clockwise when seen from negative z, which Unity renders
				// as the front.
				triangles[trianglesIndex] = x + (y * verticesInRow);
				triangles[trianglesIndex + 1] = triangles[trianglesIndex] + 1;
				triangles[trianglesIndex + 2] = triangles[trianglesIndex] + verticesInRow;
				triangles[trianglesIndex + 3] = triangles[trianglesIndex + 1] + verticesInRow;
				triangles[trianglesIndex + 4] = triangles[trianglesIndex + 2];
				triangles[trianglesIndex + 5] = triangles[trianglesIndex + 1];
			}
		}

		return triangles;
	}


	private Vector2[] CreateUV()
	{
		Vector2[] uv = new Vector2[(ColumnWidths.Length + 1) * (RowHeights.Count + 1)];
		int uvIndex;
		int verticesInRow = ColumnWidths.Length + 1;

		for (var y = 0; y < (RowHeights.Count + 1); y++)
		{
			for (var x = 0; x < (ColumnWidths.Length + 1); x++)
			{
				uvIndex = (x + (y * verticesInRow));
				uv[uvIndex] = new Vector2(UVx[x], UVy[y]);
			}
		}

		return uv;
	}
}
