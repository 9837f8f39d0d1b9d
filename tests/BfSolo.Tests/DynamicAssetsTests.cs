/*
 * Checks dynamic asset registration and atlases built at runtime. Settings provides a version and
 * registers an asset from inside the manager's startup. Assets makes the version-to-bundle lookups
 * visible to the test. RowAtlas packs square textures left to right on one row, so pixel
 * positions, UVs and quad sizes can be computed by hand. Other tests cover incremental atlas
 * builds, TexturePool reuse keyed by size, format and mipmaps, and the GridTexture mesh.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class DynamicAssetsTests : EngineTest
{
	private class Settings : DynamicAssetsSettings
	{
		/// <summary>
		/// Records AssetsVersion at the moment InitializeAssets runs, which shows the version was
		/// already retrieved by then.
		/// </summary>
		public string VersionSeen;

		public override string RetrieveAssetsVersion() { return "v2"; }

		public override void InitializeAssets()
		{
			VersionSeen = DynamicAssetsManager.Instance.AssetsVersion;
			// Each version is followed by its bundle and asset names. A version that is not
			// listed, such as v3, falls back to base_bundle and base_asset.
			DynamicAssetsManager.Instance.AddAsset(new Assets("ships", "v1", "ships_v1", "ship_a", "v2", "ships_v2", "ship_b"));
		}
	}

	private class Assets : StandardDynamicAssets
	{
		public Assets(string name, params string[] versions) : base(name, "base_bundle", "base_asset", versions) { }
		public string Bundle(string version) { return GetBundleName(version); }
		public string Asset(string version) { return GetDefaultAssetName(version); }
	}

	// Packs square textures side by side on one row, bottom aligned.
	private class RowAtlas : DynamicSpriteAtlas
	{
		/// <summary>
		/// The left edge, in pixels, where the next texture goes; it is reset at the start of every
		/// build and every fill.
		/// </summary>
		private int x;

		public RowAtlas() : base(0.01f) { }

		/// <summary>
		/// Width is the sum of the sizes and height is the largest size. For example, red 4, green
		/// 2 and the checker reduced to 4 give 10 by 4, which fails when maxSize is 8.
		/// </summary>
		protected override void GetTargetTextureSize(List<InputTexture> inputs, int maxSize, out bool possible, out int width, out int height)
		{
			width = 0;
			height = 0;
			foreach(InputTexture t in inputs)
			{
				width += Size(t);
				height = Math.Max(height, Size(t));
			}
			possible = width <= maxSize;
		}

		protected override void FillTargetTexture(Texture2D target, List<InputTexture> inputs, int maxSize)
		{
			x = 0;
			foreach(InputTexture t in inputs)
			{
				InsertNextTexture(target, null, t);
			}
		}

		protected override void OnAtlasBuildStarted() { x = 0; }

		/// <summary>
		/// Returns false without placing anything when the texture would pass the right edge. In an
		/// 8-wide target holding 4 and 2, a 4-wide texture needs 10 and is refused.
		/// </summary>
		protected override bool InsertNextTexture(Texture2D target, List<AtlasTexture> sprites, InputTexture t)
		{
			if(x + Size(t) > target.width)
			{
				return false;
			}
			PutTextureIntoTarget(target, t, x, 0);
			x += Size(t);
			return true;
		}

		/// <summary>
		/// Only the width is read, so inputs are taken as square; SizeReduction 2 turns the 8-pixel
		/// checker into 4.
		/// </summary>
		private static int Size(InputTexture t) { return t.Texture.width / t.SizeReduction; }
	}

	private static readonly Color Clear = new Color(0f, 0f, 0f, 0f);

	/// <summary>
	/// i walks the pixels row by row: x = i % size and y = i / size.
	/// </summary>
	private static Texture2D Solid(string name, int size, Color color)
	{
		var t = new Texture2D(size, size, TextureFormat.RGBA32, false);
		t.name = name;
		for(int i = 0; i < size * size; i++)
		{
			t.SetPixel(i % size, i / size, color);
		}
		return t;
	}

	private static DynamicSpriteAtlas.InputTexture Input(string name, int size, Color color)
	{
		return new DynamicSpriteAtlas.InputTexture { Texture = Solid(name, size, color) };
	}

	[Fact]
	public void ManagerRegistersTheSettingsAssetsAtAwakeAndStandardAssetsMapVersionsToBundles()
	{
		var go = new GameObject("DynamicAssets");
		// The object stays inactive until all three components exist, so the manager's startup can
		// see the settings and the bundle manager.
		go.SetActive(false);
		var settings = go.AddComponent<Settings>();
		var bundles = go.AddComponent<DynamicAssetsBundleManager>();
		var manager = go.AddComponent<DynamicAssetsManager>();
		go.SetActive(true);

		Assert.Same(manager, DynamicAssetsManager.Instance);
		Assert.Same(bundles, manager.BundleManager);
		Assert.Equal("v2", manager.AssetsVersion);
		Assert.Equal("v2", settings.VersionSeen);
		var ships = (Assets)manager.Assets["ships"];
		Assert.Equal("ships_v2", ships.Bundle(manager.AssetsVersion));
		Assert.Equal("base_bundle", ships.Bundle("v3"));
		Assert.Equal("base_asset", ships.Asset("v3"));

		// The view shows what is added later; a name is registered once only.
		manager.AddAsset(new Assets("boards"));
		Assert.True(manager.Assets.ContainsKey("boards"));
		Assert.Throws<ArgumentException>(() => manager.AddAsset(new Assets("ships")));
	}

	[Fact]
	public void AtlasKeepsSpritePixelsAndUvsSpritesShowAQuadAndTheMultiatlasFindsTheAtlasOfAName()
	{
		var atlas = new RowAtlas();
		atlas.AddTexture(Solid("red", 4, Color.red));
		atlas.AddTexture(Solid("green", 2, Color.green));
		Texture2D checker = Solid("grey", 8, Color.black);
		for(int i = 0; i < 64; i += 2)
		{
			// This whitens even columns on even rows and odd columns on odd rows, giving a
			// one-pixel checkerboard.
			checker.SetPixel(i % 8 + (i / 8) % 2, i / 8, Color.white);
		}
		atlas.AddTexture(checker, 2);
		Assert.True(atlas.Commit(DynamicSpriteAtlas.TextureMemoryManagement.KeepTextureReferences));
		var texture = (Texture2D)atlas.AtlasTexture;
		// The width is 4 + 2 + 4. The height is the largest input, 4.
		Assert.Equal(10, texture.width);
		// Green fills x 4 to 5 and y 0 to 1. The pixel above it at (5, 2) was never written, so it
		// stays clear.
		Assert.Equal(Color.green, texture.GetPixel(5, 1));
		Assert.Equal(Clear, texture.GetPixel(5, 2));
		// Each 2x2 block of the checker averages to grey.
		Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 1f), texture.GetPixel(9, 3));
		AtlasTexture green = atlas.GetTextureData("green");
		// Green's UVs run from x 4/10 to 6/10, and from y 0 to 2/4 on the 4-high atlas.
		AssertNear(new Vector2(0.4f, 0f), green.Uv[0]);
		AssertNear(new Vector2(0.6f, 0.5f), green.Uv[2]);

		DynamicSprite sprite = atlas.CreateSprite("red");
		Mesh mesh = sprite.GetComponent<MeshFilter>().sharedMesh;
		// The red texture is 4 pixels wide at 0.01 units per pixel, so the centred quad runs from
		// -0.02 to 0.02.
		AssertNear(new Vector2(-0.02f, -0.02f), mesh.vertices[0]);
		Assert.Equal(atlas.GetTextureData("red").Uv, mesh.uv);
		Renderer renderer = sprite.GetComponent<Renderer>();
		Assert.Same(texture, renderer.sharedMaterial.mainTexture);
		sprite.Scale = new Vector2(2f, 1f);
		// Scale (2, 1) doubles only x: 0.02 becomes 0.04.
		AssertNear(new Vector2(0.04f, 0.02f), mesh.vertices[2]);

		var second = new RowAtlas();
		Texture2D blue = Solid("blue", 2, Color.blue);
		second.AddTexture(blue);
		second.Commit(DynamicSpriteAtlas.TextureMemoryManagement.UnloadTextures);
		Host.RunFrame(0.02f);
		// UnloadTextures destroys the source texture. After one frame the destroyed object
		// compares equal to null.
		Assert.True(blue == null);
		var multi = new DynamicSpriteMultiatlas();
		multi.Atlases.Add(atlas);
		multi.Atlases.Add(second);
		Assert.Null(multi.GetAtlasWithSprite("gold"));
		// The sprite moves to the atlas that holds blue. That texture is 2 pixels wide, so the
		// half-width is 0.01, and the x scale of 2 doubles it to 0.02.
		sprite.SetSprite(multi, "blue");
		Assert.Same(second.AtlasTexture, renderer.sharedMaterial.mainTexture);
		AssertNear(new Vector2(0.02f, 0.01f), mesh.vertices[2]);

		// Commit fails when the row is too wide and leaves the atlas texture and its sprites alone.
		atlas.MaxTextureSize = 8;
		// The row needs 10 pixels, which is more than the new maximum of 8.
		Assert.False(atlas.Commit(DynamicSpriteAtlas.TextureMemoryManagement.UnloadTextures));
		Assert.Same(texture, atlas.AtlasTexture);
		Assert.True(atlas.ContainsTexture("red"));

		// A destroyed sprite takes its mesh and material with it.
		Material material = renderer.sharedMaterial;
		GameObject.Destroy(sprite.gameObject);
		Host.RunFrame(0.02f);
		// Destroying the sprite also removes its mesh and material one frame later.
		Assert.True(mesh == null && material == null);
	}

	[Fact]
	public void IncrementalAtlasPlacesWhatFitsAndReusesATargetOfTheSameSizeUncleared()
	{
		var atlas = new RowAtlas();
		// The target is 8 by 4 pixels, so only 8 pixels of row width are available.
		atlas.StartBuildingAtlas(8, 4);
		Assert.True(atlas.AddTexture(Input("red", 4, Color.red)));
		Assert.True(atlas.AddTexture(Input("green", 2, Color.green)));
		Assert.False(atlas.AddTexture(Input("blue", 4, Color.blue)));
		atlas.FinishBuildingAtlas();
		Assert.False(atlas.ContainsTexture("blue"));
		Texture texture = atlas.AtlasTexture;

		atlas.StartBuildingAtlas(8, 4);
		atlas.AddTexture(Input("blue", 2, Color.blue));
		atlas.FinishBuildingAtlas();
		Assert.Same(texture, atlas.AtlasTexture);
		// Red's pixel survives because a target of the same size is reused without clearing.
		Assert.Equal(Color.red, ((Texture2D)texture).GetPixel(3, 3));

		atlas.StartBuildingAtlas(4, 4);
		atlas.FinishBuildingAtlas();
		// A new size needs a new texture, which starts transparent.
		Assert.NotSame(texture, atlas.AtlasTexture);
		Assert.Equal(Clear, ((Texture2D)atlas.AtlasTexture).GetPixel(3, 3));
	}

	[Fact]
	public void TexturePoolReusesTexturesBySizeFormatAndMipmapsUntilCleared()
	{
		// true gives ARGB32 and false gives RGB565.
		Texture2D a = TexturePool.Pop(3, 5, true);
		Assert.Equal(TextureFormat.ARGB32, a.format);
		TexturePool.Push(a);
		Assert.Equal(TextureFormat.RGB565, TexturePool.Pop(3, 5, false).format);
		Texture2D mipmapped = TexturePool.Pop(3, 5, true, true);
		// A request for mipmaps does not reuse the texture without them.
		Assert.NotSame(a, mipmapped);
		TexturePool.Push(mipmapped);
		Assert.Same(a, TexturePool.Pop(3, 5, TextureFormat.ARGB32));
		Assert.Same(mipmapped, TexturePool.Pop(3, 5, true, true));

		TexturePool.Push(a);
		TexturePool.Clear();
		// Clear empties the pool, so the next Pop gives a fresh texture.
		Assert.NotSame(a, TexturePool.Pop(3, 5, true));
	}

	[Fact]
	public void GridTextureBuildsItsMeshFromRowsColumnsAndUvsAndResizes()
	{
		var go = new GameObject("Grid");
		go.SetActive(false);
		var grid = go.AddComponent<GridTexture>();
		grid.ColumnWidths = new[] { 0.5f, 1f, 0.5f };
		// UVx lists the four column edges across the texture.
		grid.UVx = new[] { 0f, 0.25f, 0.75f, 1f };
		go.SetActive(true);

		Mesh mesh = go.GetComponent<MeshFilter>().sharedMesh;
		// Vertices run four to a row, one per column edge, over three vertex rows, which makes 12.
		Assert.Equal(12, mesh.vertices.Length);
		AssertNear(new Vector2(-1f, 0.5f), mesh.vertices[0]);
		// Vertex 4 lies directly below vertex 0, so this is the first cell's two triangles.
		Assert.Equal(new[] { 0, 1, 4, 5, 4, 1 }, new List<int>(mesh.triangles).GetRange(0, 6));
		AssertNear(new Vector2(0.25f, 0.5f), mesh.uv[5]);
		AssertNear(new Vector2(2f, 1f), go.GetComponent<Renderer>().bounds.size);

		// 64 texels (256 px x 0.25 UV) shown at 51.2 px (0.5 of a 10 unit view on 1024 px): 0.125 more width.
		Camera camera = new GameObject("Camera").AddComponent<Camera>();
		// This makes the view 10 units wide (2 × size × aspect).
		camera.orthographicSize = 5f / camera.aspect;
		go.GetComponent<Renderer>().sharedMaterial = new Material(Shader.Find("Unlit/Texture"));
		go.GetComponent<Renderer>().sharedMaterial.mainTexture = new Texture2D(256, 64);
		grid.ResizeColumnToBePixelPerfect(0, 1, camera, 1024);
		Assert.Equal(0.625, grid.ColumnWidths[0], 4);
		// The left edge stays at -1, so column 0 grows to the right: -1 + 0.625.
		AssertNear(new Vector2(-0.375f, 0.5f), mesh.vertices[1]);

		grid.InsertRow(1, 1f, 0.25f);
		// One more row of vertices adds 4 vertices.
		Assert.Equal(16, mesh.vertices.Length);
		AssertNear(new Vector2(0.75f, 0.25f), mesh.uv[10]);
	}

	private static void AssertNear(Vector2 expected, Vector2 actual)
	{
		// The Vector2 difference is cast to Vector3 to get its magnitude; the tolerance is tighter
		// than in the curve tests.
		Assert.True(((Vector3)(expected - actual)).magnitude < 0.0001f, actual.x + "," + actual.y);
	}
}
