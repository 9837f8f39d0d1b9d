using UnityEngine;

/// <summary>
/// The colour of an object: its SpriteRenderer's, else its tk2dTextMesh's, else its renderer material's.
/// </summary>
public static class ColorHelper
{
	public static readonly Color WhiteTransparent = new Color(1f, 1f, 1f, 0f);

	/// <summary>
	/// White for an object that shows no colour.
	/// </summary>
	public static Color GetColor(GameObject obj)
	{
		SpriteRenderer sprite = obj.GetComponent<SpriteRenderer>();
		if(sprite != null)
		{
			return sprite.color;
		}
		tk2dTextMesh text = obj.GetComponent<tk2dTextMesh>();
		if(text != null)
		{
			return text.color;
		}
		Renderer renderer = obj.GetComponent<Renderer>();
		if(renderer != null && renderer.sharedMaterial != null)
		{
			return renderer.sharedMaterial.color;
		}
		return Color.white;
	}

	/// <summary>
	/// A material colour is set on the renderer's own copy of its material.
	/// </summary>
	public static void SetColor(GameObject obj, Color color)
	{
		SpriteRenderer sprite = obj.GetComponent<SpriteRenderer>();
		if(sprite != null)
		{
			sprite.color = color;
			return;
		}
		tk2dTextMesh text = obj.GetComponent<tk2dTextMesh>();
		if(text != null)
		{
			text.color = color;
			text.Commit();
			return;
		}
		Renderer renderer = obj.GetComponent<Renderer>();
		if(renderer != null && renderer.sharedMaterial != null)
		{
			renderer.material.color = color;
		}
	}

	/// <summary>
	/// The same colour with alpha 0.
	/// </summary>
	public static Color ToTransparent(this Color color)
	{
		color.a = 0f;
		return color;
	}
}
