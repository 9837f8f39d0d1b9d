using UnityEngine;

/// <summary>
/// Small helpers that make the objects a scene held: placeholder art of a size, texts, buttons.
/// Objects are made inactive under an inactive root, so Awake runs once their fields are set, as in Unity.
/// </summary>
public static class SceneBuilder
{
	public static GameObject Object(string name, Transform parent, float x, float y, float z = 0f)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent, false);
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	public static T Object<T>(string name, Transform parent, float x = 0f, float y = 0f, float z = 0f) where T : Component
	{
		return Object(name, parent, x, y, z).AddComponent<T>();
	}

	/// <summary>
	/// A blank rectangle of the size, with a material of its own.
	/// </summary>
	public static GameObject Sprite(string name, Transform parent, float x, float y, float width, float height, float z = 0f)
	{
		GameObject go = Object(name, parent, x, y, z);
		SpriteRenderer sprite = go.AddComponent<SpriteRenderer>();
		sprite.size = new Vector2(width, height);
		sprite.sharedMaterial = new Material(Shader.Find("Sprites/Default"));
		return go;
	}

	public static tk2dTextMesh Text(string name, Transform parent, float x, float y, string text = "", float z = -0.1f)
	{
		tk2dTextMesh mesh = Object<tk2dTextMesh>(name, parent, x, y, z);
		mesh.text = text;
		mesh.scale = new Vector3(0.4f, 0.4f, 1f);
		return mesh;
	}

	/// <summary>
	/// A button of the type with blank art of the size and a touch box that covers it.
	/// </summary>
	public static T Button<T>(string name, Transform parent, float x, float y, float width = 1.6f, float height = 0.8f) where T : ProcedurallyAnimatedButton
	{
		T button = Sprite(name, parent, x, y, width, height, -0.2f).AddComponent<T>();
		button.TouchBoxWidth = width;
		button.TouchBoxHeight = height;
		return button;
	}

	public static Button Button(string name, Transform parent, float x, float y, float width = 1.6f, float height = 0.8f)
	{
		return Button<Button>(name, parent, x, y, width, height);
	}

	/// <summary>
	/// A menu object: its MenuManager and its controller of the type.
	/// </summary>
	public static T Menu<T>(string name, Transform parent, float x, float y, float z = 0f) where T : MenuEventCallback
	{
		GameObject go = Object(name, parent, x, y, z);
		go.AddComponent<MenuManager>();
		return go.AddComponent<T>();
	}
}
