/*
 * Packs source textures into one Texture2D and records each one's name, pixel size and UVs so
 * sprites can be drawn from it. Textures are either queued with AddTexture and packed together by
 * Commit, where subclasses pick the size and placement, or inserted one by one between
 * StartBuildingAtlas and FinishBuildingAtlas through InsertNextTexture. Subclasses write each
 * texture with PutTextureIntoTarget, which adds the matching AtlasTexture entry, and the name
 * lookups read those entries. Pixel writes reach the GPU only at Apply, at the end of Commit or
 * FinishBuildingAtlas.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class DynamicSpriteAtlas
{
	public class InputTexture //reprezentuje wejsciowa teksture dla atlasu
    {
        public Texture2D Texture;
        public int Padding;
        public int SizeReduction = 1; //rozmiar originalnej textury zostanie skrócony o: SizeReduction, gdy SizeReduction > 1 to zostanie użyta interpolacja kwadratowa w celu prawidłowego zredukowania textury
    }

    /// <summary>
    /// Decides what Commit does afterwards with the queued inputs; see ManageOriginalTextures.
    /// </summary>
    public enum TextureMemoryManagement
    {
        KeepTextureReferences,
        RemoveTextureReferenced,
        UnloadTextures,
    }

    /// <summary>
    /// Inputs queued for Commit. StartBuildingAtlas clears them, and Commit may clear them
    /// depending on TextureMemoryManagement.
    /// </summary>
    private List<InputTexture> originalTextures = new List<InputTexture>();
    /// <summary>
    /// Placed sprite entries, filled by PutTextureIntoTarget and searched by name.
    /// </summary>
    private List<AtlasTexture> textures = new List<AtlasTexture>();
    private FilterMode filterMode = FilterMode.Bilinear;
    private Color clearColor = new Color(0f, 0f, 0f, 0f);
    private Texture2D targetTexture;
    /// <summary>
    /// True between StartBuildingAtlas and FinishBuildingAtlas. While set, AddTexture goes to
    /// InsertNextTexture instead of the queue.
    /// </summary>
    private bool isDuringAtlasBuilding;

//-----
//PROPERTIES
//-----

    public int MaxTextureSize
    {
        get;
        set;
    }

    public int Padding
    {
        get;
        set;
    }

    public TextureFormat Format
    {
        get;
        private set;
    }
    
    public float PixelToWorldScale
    {
        get;
        private set;
    }

    public FilterMode FilterMode
    {
        get { return filterMode; }
        set { filterMode = value; }
    }

    public Texture AtlasTexture
    {
        get { return targetTexture; }
    }

    /// <summary>
    /// Colour written into every pixel before packing. As an auto-property it defaults to
    /// transparent black (0,0,0,0).
    /// </summary>
    public Color ClearColor
    {
        get;
        set;
    }

//-----
//PUBLIC
//-----

    public DynamicSpriteAtlas(float pixelToWorldScale) : this(TextureFormat.RGBA32, pixelToWorldScale)
    {
    }

    public DynamicSpriteAtlas(TextureFormat textureFormat, float pixelToWorldScale)
    {
        Format = textureFormat;
        MaxTextureSize = 2048;
        Padding = 0;
        PixelToWorldScale = pixelToWorldScale;
    }
    
	/// <summary>Dodaje texturę do atlasu -> może zostać użyta chwilę przed wywołaniem Commit()</summary>
	public void AddTexture(Texture2D texture, int sizeReduction = 1)
    {
        var inputTexture = new InputTexture();
        inputTexture.Texture = texture;
        inputTexture.Padding = Padding;
        inputTexture.SizeReduction = sizeReduction;
        AddTexture(inputTexture);
    }
    
    public bool AddTexture(InputTexture texture)
    {
        if (isDuringAtlasBuilding)
        {
            // The default InsertNextTexture returns false, so only subclasses that override it
            // accept incremental inserts.
            return InsertNextTexture(targetTexture, textures, texture);
        }
        // Outside incremental building, the texture is only queued and always reported as
        // accepted.
        originalTextures.Add(texture);
		return true;
    }
    
	/// <summary>Tworzy atlas na podstawie teksturek dodanych poprzez AddTexture(), atlas zawiera textury rozlokowane w obrębie jednej większej textury</summary>
    public bool Commit(TextureMemoryManagement originalMemoryManagement)
    {
        int targetWidth, targetHeight;

        bool possible;
        GetTargetTextureSize(originalTextures, MaxTextureSize, out possible, out targetWidth, out targetHeight);

        // On failure the target texture, its sprite entries and the queued inputs are left untouched.
        if (!possible)
        {
            return false;
        }

        // Entries are cleared before filling because PutTextureIntoTarget appends a new one for
        // each packed texture.
        textures.Clear();
        // The existing texture is kept when the size matches, then cleared so that unused gaps
        // show ClearColor.
        ResizeTargetTexture(targetWidth, targetHeight);
        ClearTargetTexture();
        FillTargetTexture(targetTexture, originalTextures, MaxTextureSize);

        // Apply uploads the pixel writes. The originals are released only after filling has read
        // their pixels.
        targetTexture.Apply();
        ManageOriginalTextures(originalMemoryManagement);
        
        targetTexture.filterMode = filterMode;
		return true;
	}

	/// <summary>Zastosowwanie StartBuildingAtlas()/FinishBuildingAtlas() pozwala na budowanie atlasów przyrostowo, czyli w takiej sytuacji nie jest używana metoda Commit()</summary>
    public void StartBuildingAtlas(int atlasWidth, int atlasHeight)
    {
        isDuringAtlasBuilding = true;
        // Queued inputs and previous entries are dropped, so only sprites inserted from here on
        // are listed.
        originalTextures.Clear();
        textures.Clear();

        // A texture of the same size is reused without clearing, so its old pixels remain until
        // overwritten. A new texture is cleared to ClearColor.
        if (targetTexture != null)
        {
            if (targetTexture.width != atlasWidth || targetTexture.height != atlasHeight)
            {
                UnityEngine.Object.Destroy(targetTexture);
                targetTexture = null;
            }
        }

        if (targetTexture == null)
        {
            targetTexture = TextureHelper.CreateTexture(atlasWidth, atlasHeight, Format);
            targetTexture.filterMode = filterMode;
            ClearTargetTexture();
        }

        OnAtlasBuildStarted();
    }

    public void FinishBuildingAtlas()
    {
        isDuringAtlasBuilding = false;
        // Needs a target texture, created by StartBuildingAtlas or Commit.
        targetTexture.Apply();
        OnAtlasBuildFinished();
    }

    public void Unload()
    {
        // Does nothing when no atlas texture has been built.
        if (targetTexture != null)
        {
            ResourcesHelper.UnloadAsset(targetTexture, false);
        }
    }

//-----
//METODY NA TEKSTURACH
//-----

    public void FillMeshVertices(Mesh mesh, Vector2 scale, string spriteName) //tworzenie mesha, czyli prostokąta aby móc wyświetlić texturę
    {
		// An unknown name leaves the mesh unchanged. With duplicate names, the first entry wins.
		var texture = textures.Find((AtlasTexture s) => s.Name == spriteName);
		if (texture == null)
		{
			return;
		}
        // Corners run bottom-left, bottom-right, top-right, top-left, matching the Uv order from
        // PutTextureIntoTarget.
        var vertices = new Vector3[] {new Vector3(-0.5f, -0.5f, 0f), new Vector3(0.5f, -0.5f, 0f), new Vector3(0.5f, 0.5f, 0f), new Vector3(-0.5f, 0.5f, 0f)};
        for (int i = 0; i < vertices.Length; ++i)
        {
            // A unit quad centred on the origin is scaled to the sprite's pixel size. For example,
            // 32x16 pixels with PixelToWorldScale 0.01 and scale (1,1) give corners at x = ±0.16
            // and y = ±0.08.
            vertices[i] = new Vector3(PixelToWorldScale * scale.x * texture.PixelWidth * vertices[i].x, PixelToWorldScale * scale.y * texture.PixelHeight * vertices[i].y, 0.0f);
        }
        mesh.vertices = vertices;
        mesh.uv = texture.Uv;
    }
    
	public DynamicSprite CreateSprite(string spriteName)
	{
		GameObject spriteObject = new GameObject("TelralixSprite");
		DynamicSprite sprite = spriteObject.AddComponent<DynamicSprite>();
		sprite.SetSprite(this, spriteName);
		
		return sprite;
	}

	public bool ContainsTexture(string textureName)
	{
		for (int i = 0; i < textures.Count; ++i)
		{
			if (textures[i].Name == textureName)
				return true;
		}
		return false;
	}

	public AtlasTexture GetTextureData(string textureName)
	{
		// Returns null when no entry has that name.
		return textures.Find((AtlasTexture s) => s.Name == textureName);		
	}

//-----
//MOŻLIWE DO IMPLEMENTOWANIA W PODKLASACH
//-----

    protected abstract void GetTargetTextureSize(List<InputTexture> inputTextures, int maxSize, out bool possible, out int width, out int height);

    /// <summary>
    /// Receives the queued inputs after the target is sized and cleared. Entries appear only for
    /// textures passed through PutTextureIntoTarget.
    /// </summary>
    protected abstract void FillTargetTexture(Texture2D targetTexture, List<InputTexture> inputTextures, int maxSize);

    protected virtual void OnAtlasBuildStarted()
    {
    }

    protected virtual void OnAtlasBuildFinished()
    {
    }

    protected virtual bool InsertNextTexture(Texture2D targetTexture, List<AtlasTexture> spriteList, InputTexture newTexture)
    {
        return false;
    }

//-----
//METODY POMOCNICZE
//-----

    protected void PutTextureIntoTarget(Texture2D targetTexture, InputTexture texture, int x, int y) //zapisuje dane jednej textury do atlasu i tworzy odpowiadającą jej teksturę atlasu
    {
        // SizeReduction r shrinks each side by integer division, so a 64x32 texture with r = 2
        // becomes 32x16 pixels. An r of 0 throws DivideByZeroException.
        int sizeReduction = texture.SizeReduction;
        
        float xStart = x;
        float yStart = y;

        // The division is done on ints before conversion to float, so an odd width of 33 with r =
        // 2 gives 16, the same as t_x.
        float textureWidthFloat = texture.Texture.width / sizeReduction;
        float textureHeightFloat = texture.Texture.height / sizeReduction;

        float targetWidthFloat = targetTexture.width;
        float targetHeightFloat = targetTexture.height;

        Color[] texturePixels = texture.Texture.GetPixels(0, 0, texture.Texture.width, texture.Texture.height);
        int textureWidth = texture.Texture.width;
        int textureHeight = texture.Texture.height;
        int t_x = textureWidth / sizeReduction;
        int t_y = textureHeight / sizeReduction;

        // Builds a row-major t_x by t_y array by passing each block origin (r*ix, r*iy) and r to
        // InterpolateSquare.
        if (sizeReduction != 1)
        {
            int pixelStepSize = sizeReduction;
            int outWidthDividedByPixelStepSize = textureWidth / pixelStepSize;
            int outHeightDividedByPixelStepSize = textureHeight / pixelStepSize;

            Color[] newTexturePixels = new Color[outWidthDividedByPixelStepSize * outHeightDividedByPixelStepSize];

            for (int ix = 0; ix < outWidthDividedByPixelStepSize; ix++)
            {
                for (int iy = 0; iy < outHeightDividedByPixelStepSize; iy++)
                {
                    newTexturePixels[iy * outWidthDividedByPixelStepSize + ix] = DynamicAtlasHelper.InterpolateSquare(texturePixels,
                                                                                                                textureWidth,
                                                                                                                textureHeight,
                                                                                                                pixelStepSize * ix,
                                                                                                                pixelStepSize * iy,
                                                                                                                pixelStepSize);
                }
            }

            texturePixels = newTexturePixels;
        }

        // Writes the block with its lower-left corner at (x, y). The pixel array must hold exactly
        // t_x*t_y colours, which both branches produce.
        targetTexture.SetPixels(x, y, t_x, t_y, texturePixels);


        AtlasTexture spriteToken = new AtlasTexture();
		spriteToken.Atlas = this;
        // The source texture's name becomes the sprite name used by every lookup.
        spriteToken.Name = texture.Texture.name;
        spriteToken.PixelWidth = t_x;
        spriteToken.PixelHeight = t_y;
        // UVs are normalised by atlas size: a 32x16 block placed at (0,0) in a 256x256 atlas spans
        // u 0..0.125 and v 0..0.0625.
        spriteToken.Uv = new Vector2[] { new Vector2(xStart / targetWidthFloat, yStart / targetHeightFloat),
                                         new Vector2((xStart + textureWidthFloat) / targetWidthFloat, yStart / targetHeightFloat),
                                         new Vector2((xStart + textureWidthFloat) / targetWidthFloat, (yStart + textureHeightFloat) / targetHeightFloat),
                                         new Vector2(xStart / targetWidthFloat, (yStart + textureHeightFloat) / targetHeightFloat) };

        textures.Add(spriteToken);
        
    }
    
    private void ResizeTargetTexture(int width, int height)
    {
        // Recreation is skipped when the size already matches, and Commit then clears the old
        // pixels.
        if (targetTexture != null && targetTexture.width == width && targetTexture.height == height)
        {
            return;
        }

        if (targetTexture != null)
        {
            UnityEngine.Object.Destroy(targetTexture);
            targetTexture = null;
        }
        targetTexture = TextureHelper.CreateTexture(width, height, Format);
        targetTexture.filterMode = filterMode;
    }
    
    private void ManageOriginalTextures(TextureMemoryManagement memoryManagement)
    {
        // UnloadTextures destroys the source textures and RemoveTextureReferenced only forgets
        // them. KeepTextureReferences keeps them queued, so the next Commit repacks them together
        // with any newly added ones.
        if (memoryManagement == TextureMemoryManagement.UnloadTextures)
        {
            for (int i = 0; i < originalTextures.Count; ++i)
            {
                UnityEngine.Object.Destroy(originalTextures[i].Texture);
            }
        }

        if (memoryManagement != TextureMemoryManagement.KeepTextureReferences)
        {
            originalTextures.Clear();
        }
    }
	
	private void ClearTargetTexture()
	{
		// Uses one SetPixel call per pixel, so a 2048x2048 atlas takes 4,194,304 calls.
		for (int x = 0; x < targetTexture.width; ++x)
		{
			for (int y = 0; y < targetTexture.height; ++y)
			{
				targetTexture.SetPixel(x, y, ClearColor);
			}
		}
	}
}
