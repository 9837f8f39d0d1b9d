using UnityEngine;

/// <summary>
/// One touch or mouse press as InputManager hands it on, at a screen position in pixels.
/// </summary>
public class Press
{
	public Vector2 position;
}
