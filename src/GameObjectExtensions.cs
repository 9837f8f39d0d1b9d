using UnityEngine;

/// <summary>
/// Extensions of GameObject that reach its whole subtree.
/// </summary>
public static class GameObjectExtensions
{
	/// <summary>
	/// Sets the alpha of every renderer of the object and its children (inactive ones too) to visibility
	/// clamped to 0..1, through ColorHelper, and hides the renderers when visibility is 0 or below.
	/// </summary>
	public static void SetVisibilityRecursively(this GameObject obj, float visibility)
	{
		foreach(Renderer renderer in obj.GetComponentsInChildren<Renderer>(true))
		{
			renderer.enabled = visibility > 0f;
			Color color = ColorHelper.GetColor(renderer.gameObject);
			color.a = Mathf.Clamp(visibility, 0f, 1f);
			ColorHelper.SetColor(renderer.gameObject, color);
		}
	}
}
