/*
 * Groups several atlases and finds which one holds a named sprite, so sprite creation and
 * unloading can span all of them.
 */
using System.Collections.Generic;

public class DynamicSpriteMultiatlas
{
	private List<DynamicSpriteAtlas> atlases = new List<DynamicSpriteAtlas>();
	
	public List<DynamicSpriteAtlas> Atlases
	{
		get
		{
			return atlases;
		}
		set
		{
			atlases = value;
		}
	}
	
	/// <summary>
	/// Scans in list order and returns the first atlas that contains the name, or null when none
	/// does.
	/// </summary>
	public DynamicSpriteAtlas GetAtlasWithSprite(string spriteName)
	{
		for(int i = 0; i < atlases.Count; ++i)
		{
			if (atlases[i].ContainsTexture(spriteName))
			{
				return atlases[i];
			}
		}
		return null;
	}	
	
    public DynamicSprite CreateSprite(string spriteName)
    {
    	return GetAtlasWithSprite(spriteName).CreateSprite(spriteName);
    }
    
    public void Unload()
    {
		for (int i = 0; i < atlases.Count; ++i)
		{
			atlases[i].Unload();
		}
    }
}
