// Stand-in for 2D Toolkit's tk2dTextMesh: a text with scale, colour, font and gradient; its renderer's
// bounds grow with the text (the stand-in's monospace measure), so text can be measured and wrapped.
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public Vector3 scale = Vector3.one;
	public Color color = Color.white;
	public tk2dFontData font;
	public int textureGradient;

	/// <summary>
	/// The text and its size show at once here, so Commit has nothing left to do.
	/// </summary>
	public void Commit()
	{
	}

	internal override bool TryGetLocalBounds(out Bounds bounds)
	{
		bounds = TextBounds.Measure(text, scale);
		return true;
	}
}
