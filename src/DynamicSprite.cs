/*
 * Draws one named atlas sprite as a textured quad, adding a MeshFilter, a mesh and a MeshRenderer
 * with its own material only when they are missing. It remembers either a single atlas or a
 * multiatlas plus the sprite name, so setting Scale or calling SetSprite(name) rebuilds the
 * vertices, UVs and texture from that source. OnDestroy destroys the mesh and the material.
 */
using UnityEngine;

public class DynamicSprite : MonoBehaviour
{
	private DynamicSpriteMultiatlas multiatlas;
	private DynamicSpriteAtlas atlas;
	private string spriteName;
	private Mesh mesh;
	
	/// <summary>
	/// Vector3.one converts to (1, 1).
	/// </summary>
	private Vector2 scale = Vector3.one;
	public Vector2 Scale
	{
		get
		{ 
			return scale;
		}
		set
		{
			scale = value;
			UpdateSprite();
		}
	}
	
	public Color[] VertexColor
	{
		get
		{
			CreateMeshIfNotExist();
			return mesh.colors; 
		}
		set
		{
			CreateMeshIfNotExist();
			mesh.colors = value;
		}
	}
	public Color Color
	{
		get
		{
			CreateMeshIfNotExist();
			return mesh.colors[0];
		}
		set
		{
			CreateMeshIfNotExist();
			// One colour per quad vertex.
			mesh.colors = new Color[]{value, value, value, value};
		}
	}
	
	public void OnDestroy()
	{
		ReleaseMesh();
		Renderer renderer = GetComponent<Renderer>();
		if (renderer != null)
		{
			Destroy(renderer.sharedMaterial);
		}
	}
	
	public void SetSprite(DynamicSpriteMultiatlas multiatlas, string spriteName)
	{
		this.multiatlas = multiatlas;
		this.atlas = null;
		this.spriteName = spriteName;
		// The atlas is looked up on every call, so a new sprite name may switch the sprite to
		// another atlas.
		var currentAtlas = multiatlas.GetAtlasWithSprite(spriteName);
		UpdateMesh(currentAtlas);
		UpdateRenderer();
		UpdateMaterial(currentAtlas);
	}
	
	public void SetSprite(DynamicSpriteAtlas atlas, string spriteName)
	{
		this.multiatlas = null;
		this.atlas = atlas;
		this.spriteName = spriteName;
		UpdateMesh(atlas);
		UpdateRenderer();
		UpdateMaterial(atlas);
	}
	
	public void SetSprite(string spriteName)
	{
		this.spriteName = spriteName;
		UpdateSprite();
	}
	
	private void UpdateSprite()
	{
		if (atlas != null)
		{
			SetSprite(atlas, spriteName);
		}
		else
		{
			SetSprite(multiatlas, spriteName);
		}
	}
	
	
	private void UpdateMesh(DynamicSpriteAtlas atlas)
	{
		CreateMeshIfNotExist();
			
		atlas.FillMeshVertices(mesh, Scale, spriteName);
			
		// Triangles {2,1,0} and {0,3,2} split the quad along the bottom-left to top-right
		// diagonal.
		if (mesh.triangles == null || mesh.triangles.Length != 6)
		{
			mesh.triangles = new int[] {2, 1, 0, 0, 3, 2};
		}
	}
	
	private void UpdateRenderer()
	{
		if (GetComponent<Renderer>() == null)
		{
			Renderer 	renderer	= gameObject.AddComponent<MeshRenderer>();
			// The renderer is only added when missing, and each sprite gets a new Material.
			// UpdateMaterial textures it through sharedMaterial, and OnDestroy destroys it.
			renderer.material = new Material(Shader.Find("Telralix/PixelPerfectVertexColorize"));
		}
	}

	private void UpdateMaterial(DynamicSpriteAtlas atlas)
	{
		GetComponent<Renderer>().sharedMaterial.mainTexture = atlas.AtlasTexture;
	}
	
	private void CreateMeshIfNotExist()
	{
		MeshFilter meshFilter = GetComponent<MeshFilter>();
		if (meshFilter == null)
		{
			meshFilter = gameObject.AddComponent<MeshFilter>();
		}
		if (meshFilter.sharedMesh == null)
		{
			meshFilter.sharedMesh = new Mesh();
		}
		// An existing sharedMesh is reused rather than replaced.
		mesh = meshFilter.sharedMesh;
	}
	
	private void ReleaseMesh()
	{
		MeshFilter meshFilter = GetComponent<MeshFilter>();
		if (meshFilter == null)
		{
			return;
		}
		Destroy(meshFilter.sharedMesh);
	}
}
