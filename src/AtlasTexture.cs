/*
 * One sprite's name, pixel size, corner UVs and owning atlas.
 */
using UnityEngine;

public class AtlasTexture
{
	public string Name;    
    public int PixelWidth;
    public int PixelHeight;
    
    
    public Vector2[] Uv;
	
	public DynamicSpriteAtlas Atlas;
}
